/// <summary>
/// Ten localized asset kinds, from Socks at 0 through Modal at 9.
/// </summary>
public enum LocalizedScriptableObjectType
{
	Socks,
	Trinket,
	Doohickey,
	Button,
	String,
	MultipleStrings,
	Prompt,
	Shuttle,
	Feat,
	Modal
}
