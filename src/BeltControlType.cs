/// <summary>
/// Distinguishes belt control by POWER (value 0) or by DIRECTION (value 1).
/// </summary>
public enum BeltControlType
{
	POWER,
	DIRECTION
}
