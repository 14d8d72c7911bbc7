/*
 * Localized trinket asset with an id, level, order and special flag. On a language change it
 * refreshes displayName and displayDescription from its two localized strings, and it uses the
 * Socks and Trinkets worksheet.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "Trinket", menuName = "Widget Satchel/Trinket")]
public class TrinketObject : LocalizedMediaScriptableObject
{
	/// <summary>
	/// FormerlySerializedAs loads values that were saved under the field name id into this field.
	/// </summary>
	[FormerlySerializedAs("id")]
	[Range(1f, 50f)]
	public int trinketID;

	[Range(0f, 6f)]
	public int foundInLevel;

	[Range(0f, 10f)]
	public int orderInSequence;

	public bool specialObject;

	public LocalizedString localizedName;

	public LocalizedString localizedDecription;

	public override void onLanguageChangeHandler()
	{
		displayName = getCurrentLanguageString(localizedName);
		displayDescription = getCurrentLanguageString(localizedDecription);
	}

	public override void setWorksheetName()
	{
		base.worksheetName = "Socks and Trinkets";
	}

	public override bool updateData(bool batchUpdate = false)
	{
		return false;
	}
}
