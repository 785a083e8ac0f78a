/*
 * Serializable snapshot of the Planets sprite-index array, stored in planets.bin.
 */
using UnityEngine;

[System.Serializable]
public class planetsData
{
    public int[] planetsIndex;

    public planetsData (Planets planets)
    {
        planetsIndex = planets.planets;
    }
}
