/*
 * Records each planet passed to addPlanetToPlanetMerger, keeping its position at call time in a
 * parallel list at the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlanetMerger : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> Planets;
    [SerializeField]
    private List<Vector3> PlanetPositions;
    private GameObject child;

    void Start()
    {
    }

    void Update()
    {
    }

    public void addPlanetToPlanetMerger(GameObject planet)
    {
        planetsAdd(planet);
    }

    private void planetsAdd(GameObject planet)
    {
        Planets.Add(planet);
        PlanetPositions.Add(planet.transform.position);
    }
}
