// Starts the game and plays the commands typed on standard input, one a line (see README.md).
using System;

var game = new Game();
Console.Write(game.Screen());
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    try
    {
        Console.Write(game.Run(line));
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("not understood: " + line);
    }
}
