/// <summary>
/// Pillar movements are RAISE 0, LAUNCH 1 and LOWER 2.
/// </summary>
public enum PillarMovement
{
	RAISE,
	LAUNCH,
	LOWER
}
