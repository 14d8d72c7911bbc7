/// <summary>
/// Switch states are LEFT -1 and RIGHT 1, and zero names neither.
/// </summary>
public enum SwitchState
{
	LEFT = -1,
	RIGHT = 1
}
