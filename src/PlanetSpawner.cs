/*
 * Creates planets at random places inside the camera view. The timer spawns one every three
 * seconds after a one-second delay, and each space-bar press spawns one more. spawnSpecificPlanet
 * creates bought or restored planets of a given tier. Both spawn paths first count the
 * Planet-tagged objects and create nothing once fifteen exist.
 */
using System;
using UnityEngine;

public class PlanetSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject PlanetPrefab;

    [SerializeField]
    private int planetCount;

    [SerializeField]
    private GameObject PlanetParent;

    private PlanetMerger merger;
    void Start()
    {   
        InvokeRepeating("spawnPlanet", 1, 3);
    }

    void Update()
    {
        if (Input.GetKeyDown("space"))
        { 
            spawnPlanet();
        }
        
    }

    public void spawnPlanet()
    {
        float planetSize = 0.47725f;
        var tagObjects = GameObject.FindGameObjectsWithTag("Planet");
        planetCount = tagObjects.Length+1;
        if (planetCount >= 16) {
            return;
        }
        GameObject newPlanet = Instantiate(PlanetPrefab, spawnPosition(planetSize) ,Quaternion.identity);
        newPlanet.transform.parent = PlanetParent.transform;
    }

    public void spawnSpecificPlanet(int planetNum)
    {
        var tagObjects = GameObject.FindGameObjectsWithTag("Planet");
        planetCount = tagObjects.Length+1;
        if (planetCount >= 16)
        {
            return;
        }
        // Tiers are 1-based: tier 3 gives size 0.13 and earnings 6, and changeSpriteTo(3) shows
        // sprite index 2.
        float planetSize = 0.1f + (0.01f * planetNum);
        double earnings = 2 * planetNum;

        GameObject newPlanet = Instantiate(PlanetPrefab, spawnPosition(planetSize) ,Quaternion.identity);
        Planet planetClass = newPlanet.GetComponent<Planet>();
        GameObject mainParent = GameObject.Find("Planets");
        Debug.Log(mainParent.name);
        newPlanet.transform.parent = mainParent.transform;
        planetClass.setSize(planetSize);
        planetClass.setEarnings(earnings);
        planetClass.changeSpriteTo(planetNum);
    }

    private Vector3 spawnPosition(float size)
    {
        Camera camera = Camera.main;
        // The bounds shrink by a 0.4 margin plus the planet's size on every side, and one unit
        // instead of 0.4 is kept free at the top. New planets start at z 1.
        float xPosMin = camera.ViewportToWorldPoint(new Vector3(0,0)).x + 0.4f + size;
        float yPosMin = camera.ViewportToWorldPoint(new Vector3(0,0)).y + 0.4f + size;
        float xPosMax = camera.ViewportToWorldPoint(new Vector3(1,0)).x - 0.4f - size;
        float yPosMax = camera.ViewportToWorldPoint(new Vector3(0,1)).y - 1f - size;

        float spawnPosX = UnityEngine.Random.Range(xPosMin, xPosMax);
        float spawnPosY = UnityEngine.Random.Range(yPosMin, yPosMax);
        return new Vector3(spawnPosX,spawnPosY,1);
    }
}
