/*
 * Fills the shared title and icon for the highlighted log: the log's sprite and name when it is
 * earned, otherwise an empty icon and the localized access-denied text. Each log item calls it
 * from its Select trigger.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LogTextContainerController : MonoBehaviour
{
    public TextMeshProUGUI title;
    public LocalizedStringObject accessDeniedText;
    public Image icon;

    public void onHighlighted(TerminalModalObject logObject, Boolean earned)
    {
        if (earned)
        {
            icon.sprite = logObject.sprite;
            title.text = logObject.displayName;
        }
        else
        {
            icon.sprite = null;
            title.text = accessDeniedText.displayString;
        }
    }
}
