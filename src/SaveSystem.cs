/*
 * Writes and reads the two save files in Application.persistentDataPath. money.bin holds a
 * gameData with the balance, and planets.bin holds a planetsData with the planets' sprite indices.
 * Each save replaces its file with a new BinaryFormatter stream. Each load returns null when the
 * file is absent and otherwise deserializes through SaveDataBinder.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class SaveSystem
{
    /// <summary>
    /// Maps only the full names of gameData and planetsData to their types. Any other type named in
    /// the stream throws SerializationException, which the loaders pass to their callers.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(gameData).FullName)
                return typeof(gameData);
            if (typeName == typeof(planetsData).FullName)
                return typeof(planetsData);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    public static void SaveMoney(CashCollector CashCollector)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/money.bin";
        FileStream stream = new FileStream(path, FileMode.Create);

        gameData data = new gameData(CashCollector);

        formatter.Serialize(stream,data);
        stream.Close();
    }

    public static gameData LoadMoney()
    {
        string path = Application.persistentDataPath + "/money.bin";
        if (File.Exists(path)) {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            using FileStream stream = new FileStream(path, FileMode.Open);

            // The as cast yields null when the root object is a planetsData, so the caller treats
            // that like a missing file.
            gameData data = formatter.Deserialize(stream) as gameData;
            return data;
        }
        Debug.Log("Save file not found in " + path);
        return null;
    }

    public static void SavePlanets(Planets Planets)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/planets.bin";
        FileStream stream = new FileStream(path, FileMode.Create);

        planetsData data = new planetsData(Planets);

        formatter.Serialize(stream,data);
        stream.Close();
    }

    public static planetsData LoadPlanets()
    {
        string path = Application.persistentDataPath + "/planets.bin";
        if (File.Exists(path)) {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            using FileStream stream = new FileStream(path, FileMode.Open);

            planetsData data = formatter.Deserialize(stream) as planetsData;
            return data;
        }
        Debug.Log("Save file not found in " + path);
        return null;
    }
}
