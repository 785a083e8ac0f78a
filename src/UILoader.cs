/*
 * Switches between the main view and one secondary screen. openScreen hides the main UI and every
 * planet under planetsParent, then shows the secondary UI and the chosen screen, titled with that
 * screen's name. closeScreen shows the main view and the planets again and hides all three
 * screens.
 */
using UnityEngine;
using TMPro;

public class UILoader : MonoBehaviour
{
    [SerializeField]
    private GameObject mainUI;

    [SerializeField]
    private GameObject secondaryUI;

    [SerializeField]
    private GameObject planetsParent;

    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private GameObject planetInfo;

    [SerializeField]
    private GameObject settings;

    [SerializeField]
    private GameObject shop;

    void Start()
    {
        mainUI.SetActive(true);
        secondaryUI.SetActive(false);
        planetInfo.SetActive(false);
        settings.SetActive(false);
        shop.SetActive(false);
    }

    public void openPlanetInfo()
    {
        openScreen(planetInfo);
    }

    public void openSettings()
    {
        openScreen(settings);
    }

    public void openShop()
    {
        openScreen(shop);    
    }

    public void openScreen(GameObject screen)
    {
        title.text = screen.name;
        mainUI.SetActive(false);
        // While hidden, planets earn nothing and don't count toward the spawn limit, since tag
        // lookups find only active objects. Planets still records them.
        foreach (Transform planetGameObject in planetsParent.transform)
        {
            planetGameObject.gameObject.SetActive(false);
        }
        secondaryUI.SetActive(true);
        screen.SetActive(true);
    }

     public void closeScreen()
    {
        mainUI.SetActive(true);
        foreach (Transform planetGameObject in planetsParent.transform)
        {
            planetGameObject.gameObject.SetActive(true);
        }
        secondaryUI.SetActive(false);
        planetInfo.SetActive(false);
        settings.SetActive(false);
        shop.SetActive(false);
    }
}
