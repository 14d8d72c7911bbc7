using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows this cell only when the running platform's name matches theseSocksExclusiveTo exactly.
/// </summary>
public class CollectionItemConsoleExclusiveSocks : MonoBehaviour
{
    public string theseSocksExclusiveTo;//refer to WidgetSatchelPlatform for whether or not this platform has XSox, Joysox, Everything
    bool onExclusivePlatform;

    public Image fullKeySocks;
    public Image fullKeySocksBig;
    public Image leftJoySock;
    public Image rightJoySock;
    public Image leftJoySockBig;
    public Image rightJoySockBig;



    // Start is called before the first frame update
    void Start()
    {
        onExclusivePlatform = (WidgetSatchelPlatform.name == theseSocksExclusiveTo);
        gameObject.SetActive(onExclusivePlatform);
    }


    private void OnEnable()
    {
        onExclusivePlatform = (WidgetSatchelPlatform.name == theseSocksExclusiveTo);
        gameObject.SetActive(onExclusivePlatform);
    }
}
