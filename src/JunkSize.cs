/// <summary>
/// Junk sizes rise from TINY 0 to GIANT 4, so enum comparisons follow size.
/// </summary>
public enum JunkSize
{
	TINY,
	SMALL,
	MEDIUM,
	LARGE,
	GIANT
}
