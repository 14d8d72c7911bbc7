/*
 * A localized string asset whose strings are read from the Credits worksheet.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Credit", menuName = "Widget Satchel/Credit")]
public class CreditObject : LocalizedStringObject
{
    public override void setWorksheetName() { worksheetName = "Credits"; }
}
