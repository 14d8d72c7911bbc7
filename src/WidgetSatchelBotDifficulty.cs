/// <summary>
/// Four bot difficulties rise from PLAYFUL at 0 to MEAN at 3.
/// </summary>
public enum WidgetSatchelBotDifficulty
{
	PLAYFUL,
	FAIR,
	NORMAL,
	MEAN
}
