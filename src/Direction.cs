/// <summary>
/// LEFT is -1 and RIGHT is 1, and zero names no member.
/// </summary>
public enum Direction
{
	LEFT = -1,
	RIGHT = 1
}
