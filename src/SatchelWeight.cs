/// <summary>
/// Seven satchel weights rise from EMPTY at 0 to SOO_HVVVVY at 6.
/// </summary>
public enum SatchelWeight
{
	EMPTY,
	BOUYANT,
	SLIGHT,
	WEIGHTED,
	AMPLE,
	HVVVVY,
	SOO_HVVVVY
}
