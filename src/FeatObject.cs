/*
 * An achievement asset with accomplished and unaccomplished sprites, a feat type, a PlayStation
 * trophy type, an Xbox achievement reward and a reveal type. It also holds a localized name,
 * description and secret description. Each language change refreshes all three display strings
 * from the current language. updateData returns false without reading the sheet.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Feat", menuName = "Widget Satchel/Feat")]
public class FeatObject : LocalizedScriptableObject
{
    public Sprite sprite;
    public Sprite spriteUnaccomplished;
    public FeatType featType;
    public PlayStationTrophyType playStationTrophyType;
    public int xboxAchievementReward;
    public FeatRevealType featRevealType;
    public LocalizedString localizedName;
    public LocalizedString localizedDecription;
    public LocalizedString localizedDecriptionSecret;

    [HideInInspector]
    public string displayDecriptionSecret;

    public override void onLanguageChangeHandler()
    {
        displayName = getCurrentLanguageString(localizedName);
        displayDescription = getCurrentLanguageString(localizedDecription);
        displayDecriptionSecret = getCurrentLanguageString(localizedDecriptionSecret);
    }

    public override void setWorksheetName() { worksheetName = "Feats"; }

    public override bool updateData(bool batchUpdate = false)
    {
        return false;
    }
}
