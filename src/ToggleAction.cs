/// <summary>
/// Toggle actions are TOGGLE_ON 0, TOGGLE_OFF 1 and TOGGLE 2.
/// </summary>
public enum ToggleAction
{
	TOGGLE_ON,
	TOGGLE_OFF,
	TOGGLE
}
