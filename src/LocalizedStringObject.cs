using UnityEngine;

[CreateAssetMenuAttribute(fileName = "LocalizedString", menuName = "Widget Satchel/Localized String")]
public class LocalizedStringObject : LocalizedScriptableObject
{
    [HideInInspector]
    public string displayString = "!";
    public LocalizedString localizedString;

    public override void onLanguageChangeHandler()
    {
        displayString = getCurrentLanguageString(localizedString);
    }

    public override void setWorksheetName() { worksheetName = "Strings"; }

    /// <summary>
    /// Fills the strings from the sheet row named by id. Returns false, so the update logs the asset
    /// as processed only.
    /// </summary>
    public override bool updateData(bool batchUpdate = false)
    {
        if (id != "")
        {
            populateData(localizedString, LocalizedStringCategory.NONE, id);
        }

        return false;
    }
}
