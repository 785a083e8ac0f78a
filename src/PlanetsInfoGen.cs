/*
 * Instantiates each info panel prefab under parent and stacks the copies downward. Each child of
 * the n-th copy, counting from 0, moves 4.15 + 1.35n world units down. Its position is read and
 * written as screen coordinates.
 */
using UnityEngine;


public class PlanetsInfoGen : MonoBehaviour
{
    [SerializeField]
    PlanetInfo[] planetsInfo;

    [SerializeField]
    private GameObject parent;

    void Start()
    {
        float yPos;
        float xPos;
        int id = 0;
        Camera camera = Camera.main;

        foreach (var planet in planetsInfo) 
        {
            var newObject = Instantiate(planet.gameObject,new Vector3(0,0,0),Quaternion.identity, parent.transform);

            foreach (Transform item in newObject.transform)
            {   
                xPos = item.position.x;
                yPos = camera.ScreenToWorldPoint(item.position).y - 4.15f - 1.35f*id;
                float tempScreenPosY = camera.WorldToScreenPoint(new Vector3(0, yPos, 0)).y;

                item.SetPositionAndRotation(new Vector3(xPos, tempScreenPosY, 0),Quaternion.identity);
            }
            id++;
        }
    }
}
