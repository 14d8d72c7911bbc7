/*
 * A localized string asset with an enabled flag. On each inspector validation, localizedString is
 * set to buttonName.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Button", menuName = "Widget Satchel/Menu Button")]
public class MenuButtonObject : LocalizedStringObject
{
    public bool buttonEnabled = true;

    public LocalizedString buttonName;

    private void OnValidate()
    {
        localizedString = buttonName;
    }
}
