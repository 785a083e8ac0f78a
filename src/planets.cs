using UnityEngine;

public class Planets: MonoBehaviour
{
    /// <summary>
    /// 0-based sprite indices of its child planets, hidden ones included, refreshed every two seconds
    /// and saved every ten.
    /// </summary>
    [SerializeField]
    public int[] planets;

    void Start ()
    {   
        loadPlanets();
        InvokeRepeating("updatePlanets", 2, 2);
        InvokeRepeating("savePlanets", 10, 10);
    }

    private void loadPlanets()
    {
        planetsData tempPlanetData = null;
        // As in CashCollector: an unreadable save file is logged, and the timers still start.
        try {
            tempPlanetData = SaveSystem.LoadPlanets();
        } catch (System.Runtime.Serialization.SerializationException e) {
            Debug.Log(e.Message);
        }
        if (tempPlanetData != null) {
            planets = tempPlanetData.planetsIndex;
            GameObject spawnerObj = GameObject.Find("PlanetSpawner");
            PlanetSpawner spawner = spawnerObj.GetComponent<PlanetSpawner>();
            // Saved indices are 0-based while spawnSpecificPlanet takes 1-based numbers, hence the
            // +1.
            foreach (int item in planets)
            {
                spawner.spawnSpecificPlanet(item+1);
            }
        }
    }

    private void updatePlanets()
    {
        Debug.Log("test");
        int count = 0;
        var childPlanets = GetComponentsInChildren<Planet>(true);
        // Sized to the planet count so removed planets drop out of the next save.
        int[] tempIndex = new int[childPlanets.Length];
        foreach (var planet in childPlanets)
        {
            tempIndex[count] = planet.currentSpriteIndex;
            count++;
        }
        planets = tempIndex;
    }

    private void savePlanets()
    {
        SaveSystem.SavePlanets(this);
    }
}
