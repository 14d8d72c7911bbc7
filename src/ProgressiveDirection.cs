/// <summary>
/// Progress directions are FORWARD 0 and REVERSE 1.
/// </summary>
public enum ProgressiveDirection
{
	FORWARD,
	REVERSE
}
