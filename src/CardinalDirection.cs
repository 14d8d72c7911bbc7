/// <summary>
/// Eight compass directions run counterclockwise from UP at 0 to UP_RIGHT at 7.
/// </summary>
public enum CardinalDirection
{
	UP,
	UP_LEFT,
	LEFT,
	DOWN_LEFT,
	DOWN,
	DOWN_RIGHT,
	RIGHT,
	UP_RIGHT
}
