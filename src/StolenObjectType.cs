/// <summary>
/// Stolen objects are either WIDGET 0 or SOCKS 1.
/// </summary>
public enum StolenObjectType
{
	WIDGET,
	SOCKS
}
