/// <summary>
/// Widget count changes, from COLLECTED at 0 through FED_TO_FABRICATOR at 3.
/// </summary>
public enum WidgetIncrementType
{
	COLLECTED,
	LOST_TO_BOT,
	RECOVERED_FROM_BOT,
	FED_TO_FABRICATOR
}
