using UnityEngine;
using TMPro;


/// <summary>
/// Detail panel for the collection grid; it shows the title, description and picture of whichever
/// item is highlighted.
/// </summary>
public class CollectionTextContainerController : MonoBehaviour
{
    public TextMeshProUGUI title;//reference to the textMesh of the the trinket's title
    public TextMeshProUGUI description;//reference to the textMesh of the trinket's description
    public GameObject normalSocks;
    public GameObject joySock;
    public GameObject dualSock4;
    public GameObject xSox;
    public GameObject worksocks;

    public UnityEngine.UI.Image normalSocksImage;

    public TrinketObject hiddenTrinket;//display this when a trinket has not yet been found
    public TrinketObject hiddenSocks;//display this when a sock has not yet been found
    public TrinketObject lostSocks;

    public LocalizedStringObject socksString;

    private void Awake()
    {
        // Until something is highlighted the panel shows the generic socks title, no description
        // and no picture.
        title.text = socksString.displayString;
        description.text = "";
        normalSocksImage.enabled = false;
    }

    //when the highlightedevent trigger gets activited, this is used to update the textMeshProUGUI with the corresponding trinket
    public void onHighlighted(LocalizedMediaScriptableObject trinketObject)
    {
        // All socks share one localized title; other items use their own name.
        if (trinketObject.type == LocalizedScriptableObjectType.Socks)
        {
            title.text = socksString.displayString;
        }
        else
        {
            string _title = trinketObject.displayName;
            // Japanese titles join their wrapped lines with no space between them, while other
            // languages use a single space.
            string _space = GameManager.currentGameSettings.langauge == LanguageOption.Japanese ? "" : " ";

            title.text = _title.Replace("\n", _space);
        }

        description.text = trinketObject.displayDescription;

        if(!normalSocksImage.enabled)
        {
            normalSocksImage.enabled = true;
        }
        normalSocksImage.sprite = trinketObject.sprite;
        
        // The Satchel picture is moved and tilted; every other item resets to no offset and no
        // tilt so that this does not carry over.
        if(trinketObject.id == "Satchel")
        {
            normalSocks.transform.localPosition = new Vector2(-15, -5);
            normalSocks.transform.localEulerAngles = new Vector3(0, 0, -30);

        }
        else
        {
            normalSocks.transform.localPosition = new Vector2(0, 0);
            normalSocks.transform.localEulerAngles = new Vector3(0, 0, 0);
        }

        // Only the item with id "41" uses the joySock picture; every other item shows normalSocks,
        // and the other variants always stay hidden here.
        if(trinketObject.id == "41")
        {
            normalSocks.SetActive(false);
            joySock.SetActive(true);
            dualSock4.SetActive(false);
            xSox.SetActive(false);
            worksocks.SetActive(false);
        }
        else
        {
            normalSocks.SetActive(true);
            joySock.SetActive(false);
            dualSock4.SetActive(false);
            xSox.SetActive(false);
            worksocks.SetActive(false);
        }
    }
}
