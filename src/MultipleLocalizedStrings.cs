/*
 * Holds a list of localized strings and reads from the Modals worksheet. On each language change
 * it rebuilds displayStrings as a new list holding one current-language entry per item, in the
 * same order.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "MultipleLocalizedStrings", menuName = "Widget Satchel/Multiple Localized Strings")]
public class MultipleLocalizedStrings : LocalizedScriptableObject
{
    [HideInInspector]
    public List<string> displayStrings;
    public List<LocalizedString> localizedStrings;

    public override void onLanguageChangeHandler()
    {
        displayStrings = new List<string>();
        for (int i = 0; i < localizedStrings.Count; i++)
        {
            displayStrings.Add(getCurrentLanguageString(localizedStrings[i]));
        }
    }

    public override void setWorksheetName() { worksheetName = "Modals"; }
}
