/// <summary>
/// Line overflow modes are Round 0, Shrink 1 and Extend 2.
/// </summary>
public enum LineOverflowMode
{
	Round,
	Shrink,
	Extend
}
