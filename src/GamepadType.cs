/// <summary>
/// Nine gamepad kinds, from JoyConAttached at 0 to Generic last at 8.
/// </summary>
public enum GamepadType
{
	JoyConAttached,
	JoyConDetached,
	JoyConL,
	JoyConR,
	SwitchPro,
	Xbox360,
	XboxOne,
	PS4,
	Generic
}
