/*
 * Handles a shop button press. The pressed button's parent is the shop entry, and that entry's
 * name, with "(Clone)" removed, must parse as the planet tier. The entry's price is spent from
 * CashCollector. Only a successful spend asks PlanetSpawner for a planet of that tier.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

public class Shop : MonoBehaviour
{
    public void BoughtPlanet()
    {
        GameObject obj = GameObject.Find("CashCollector");
        CashCollector cashCollector = obj.GetComponent<CashCollector>();
        Debug.Log(EventSystem.current.currentSelectedGameObject.transform.parent.name.Replace("(Clone)", string.Empty));
        int planetNum = int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.name.Replace("(Clone)", string.Empty));     //Konwersja z stringa na int
        planetShop shopObj = EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<planetShop>(); 
        double cost = shopObj.getPrice();
        bool buy = cashCollector.spend(cost);
        Debug.Log(planetNum);
        if (buy)
        {
            GameObject obj2 = GameObject.Find("PlanetSpawner");
            PlanetSpawner spawner = obj2.GetComponent<PlanetSpawner>();
            spawner.spawnSpecificPlanet(planetNum);
        }
    }
}
