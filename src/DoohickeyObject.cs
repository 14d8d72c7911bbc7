/*
 * A purchasable item asset with a localized name and description, a store sprite and price, a
 * collectable prefab, an action hook and a type. Language changes copy the current translations
 * into the display fields. setID builds id from the type enum's name and sets a class prefix that
 * each subclass replaces. updateData returns false without reading the sheet.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Doohickey", menuName = "Widget Satchel/Doohickey")]
public class DoohickeyObject : LocalizedMediaScriptableObject
{
    public LocalizedString localizedName;
    public LocalizedString localizedDecription;

    public Sprite storeSprite;
    public int price;

    [Space(30)]
    public GameObject collectableObject;
    public System.Action collectionAction;
    [Space(30)]
    public DoohickeyType doohickeyType;

    protected string classString;

    public override void onLanguageChangeHandler()
    {
        displayName = getCurrentLanguageString(localizedName);
        displayDescription = getCurrentLanguageString(localizedDecription);
    }


    public override void setWorksheetName() { worksheetName = "Doohickeys and Shuttles"; }

    public virtual void setID()
    {
        id = doohickeyType.ToString();
        classString = "Doohickey - ";
    }

    public override bool updateData(bool batchUpdate = false)
    {
        return false;
    }
}
