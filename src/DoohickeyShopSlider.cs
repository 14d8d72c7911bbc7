/*
 * Holds the image, name, description, price and banner of one shop entry, and can destroy its own
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class DoohickeyShopSlider : MonoBehaviour
{
    public Image shopImage;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI priceText;
    public GameObject youGotItBanner;

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
