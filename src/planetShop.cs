/*
 * Fills a shop entry at start from inspector values. The price is kept as a string, parsed as an
 * integer for display and as a number by getPrice for spending.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class planetShop : MonoBehaviour
{
    [SerializeField]
    private string planetPrice;

    [SerializeField]
    private Sprite planetImage;

    [SerializeField]
    private Sprite sizeBar;

    [SerializeField]
    private Sprite earningsBar;

    [SerializeField]
    private Image planet;

    [SerializeField]
    private Image bar;

    [SerializeField]
    private Image bar2;

    [SerializeField]
    private TextMeshProUGUI price;

    public double getPrice()
    {
        return float.Parse(planetPrice);
    }

    // Start is called before the first frame update
    void Start()
    {   
        // Prices above 1000 start on a new line: 1500 shows a line break and then $1500.
        if(int.Parse(planetPrice) > 1000)
            price.text = "\n$" + planetPrice;
        else
            price.text = "$" + planetPrice;
        planet.sprite = planetImage;
        bar.sprite = sizeBar;
        bar2.sprite = earningsBar;
    }
}
