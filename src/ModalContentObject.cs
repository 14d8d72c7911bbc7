/*
 * A localized asset with a sprite, a title and a description, read from the Modals worksheet.
 * Language changes put the title into displayName and the description into displayDescription.
 * updateData returns false.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "MODAL CONTENT", menuName = "Widget Satchel/Modal Content")]
public class ModalContentObject : LocalizedMediaScriptableObject
{
    public LocalizedString localizedTitle;
    public LocalizedString localizedDecription;

    public override void onLanguageChangeHandler()
    {
        displayName = getCurrentLanguageString(localizedTitle);
        displayDescription = getCurrentLanguageString(localizedDecription);
    }

    public override void setWorksheetName() { worksheetName = "Modals"; }

    public override bool updateData(bool batchUpdate = false)
    {
        return false;
    }
}
