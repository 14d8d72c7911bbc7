/*
 * Fills the feat detail panel for a highlighted feat. Earned feats show their sprite, name,
 * description and logged timestamp; unearned ones show the unaccomplished sprite and text chosen
 * by the feat's reveal type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FeatTextContainerController : MonoBehaviour
{
    public TextMeshProUGUI title;//reference to the textMesh of the the trinket's title
    public TextMeshProUGUI description;//reference to the textMesh of the trinket's description
    public TextMeshProUGUI loggedText;
    public LocalizedTextControllerAppend loggedTextController;

    public Image icon;

    //when the highlightedevent trigger gets activited, this is used to update the textMeshProUGUI with the corresponding trinket
    public void onHighlighted(FeatObject featObject, bool earned)
    {
        if(earned)
        {
            icon.sprite = featObject.sprite;
            title.text = featObject.displayName;
            description.text = featObject.displayDescription;

            if (GameManager.currentGameData.featsEarned.ContainsKey(featObject.featType))
            {
                // The earned time is appended after a space using the yyyyMMdd.HHmm pattern. Feats
                // earned only through debugEarned have no record and get a zero-filled string of
                // the same shape.
                loggedTextController.appendCharacter = " " + GameManager.currentGameData.featsEarned[featObject.featType].logged.ToString("yyyyMMdd.HHmm");
            }
            else
            {
                loggedTextController.appendCharacter = " 00000000.0000";
            }

            loggedText.enabled = true;
            // Re-renders the logged text so the new append string appears.
            loggedTextController.languageChangeHandler();
        }
        else
        {
            icon.sprite = featObject.spriteUnaccomplished;
            title.text = featObject.displayName;

            if (featObject.featRevealType == FeatRevealType.NORMAL)
            {
                description.text = featObject.displayDescription;
            }
            else if (featObject.featRevealType == FeatRevealType.SECRET)
            {
                description.text = featObject.displayDecriptionSecret;
            }
            else if (featObject.featRevealType == FeatRevealType.HIDDEN)
            {
                // Hidden feats also overwrite the title set above.
                title.text = "???";
                description.text = "???";
            }

            loggedText.enabled = false;
        }

    }
}
