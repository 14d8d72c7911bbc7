using Rewired;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Button Prompt", menuName = "Widget Satchel/Button Prompt Object")]
public class ButtonPromptObject : LocalizedScriptableObject
{
    public LocalizedString localizedName;
    public ButtonPromptInteractType interactType;
    public Sprite sprite;
    /// <summary>
    /// Rewired's ActionIdProperty shows this int as a picker of the WidgetSatchelAction action ids.
    /// </summary>
    [ActionIdProperty(typeof(WidgetSatchelAction))]
    public int action;

    public override void onLanguageChangeHandler()
    {
        displayName = getCurrentLanguageString(localizedName);
    }

    public override void setWorksheetName() { worksheetName = "Strings"; }

    /// <summary>
    /// Fills the name from the sheet row named by id. This always returns false, so the update
    /// callback logs the asset as processed, not renamed.
    /// </summary>
    public override bool updateData(bool batchUpdate = false)
    {
        if (id != "")
        {
            populateData(localizedName, LocalizedStringCategory.NONE, id);
        }

        return false;
    }

}
