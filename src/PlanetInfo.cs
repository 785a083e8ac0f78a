/*
 * At start, puts this panel's inspector-set description and sprite into the linked text and image.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlanetInfo : MonoBehaviour
{
    [SerializeField]
    private string planetDescription;

    [SerializeField]
    private Sprite planetImage;

    [SerializeField]
    private Image infoImage;

    [SerializeField]
    private TextMeshProUGUI info;

    void Start()
    {   
        info.text = planetDescription;
        infoImage.sprite = planetImage;
    }
}
