/// <summary>
/// Indicator kinds are SAVING 0 and UPLOADING 1.
/// </summary>
public enum IndicatorType
{
	SAVING,
	UPLOADING
}
