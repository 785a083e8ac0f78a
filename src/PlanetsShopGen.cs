/*
 * Lays out the shop by instantiating each entry prefab under parent. Each child of the n-th copy,
 * counting from 0, moves 2.7 world units right and 5.25 − 1.35n up, with positions read and
 * written as screen coordinates. Entry 0 moves up 5.25, entry 1 up 3.9 and entry 2 up 2.55.
 */
using UnityEngine;

public class PlanetsShopGen : MonoBehaviour
{   
    [SerializeField]
    planetShop[] planetsShop;

    [SerializeField]
    private GameObject parent;

    // Start is called before the first frame update
    void Start()
    {
        float yPos;
        float xPos;
        int id = 0;
        Camera camera = Camera.main;

        foreach (var planet in planetsShop) 
        {
            var newObject = Instantiate(planet.gameObject,new Vector3(0,0,0),Quaternion.identity, parent.transform);
            foreach (Transform item in newObject.transform)
            {   
                xPos = camera.ScreenToWorldPoint(item.position).x + 2.7f;
                float tempScreenPosX = camera.WorldToScreenPoint(new Vector3(xPos, 0, 0)).x;

                yPos = camera.ScreenToWorldPoint(item.position).y + 5.25f - 1.35f*id;
                float tempScreenPosY = camera.WorldToScreenPoint(new Vector3(0, yPos, 0)).y;

                item.SetPositionAndRotation(new Vector3(tempScreenPosX, tempScreenPosY, 0),Quaternion.identity);
            }
            id++;
        }
    }
}
