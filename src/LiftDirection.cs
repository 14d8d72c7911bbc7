/// <summary>
/// Clockwise from UP; LiftController maps each value to a LiftDirectionVectors entry.
/// </summary>
public enum LiftDirection
{
	UP,
	UP_RIGHT,
	RIGHT,
	DOWN_RIGHT,
	DOWN,
	DOWN_LEFT,
	LEFT,
	UP_LEFT
}
