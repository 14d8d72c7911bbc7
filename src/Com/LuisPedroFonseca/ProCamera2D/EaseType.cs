/*
 * Easing curve choices; the default value 0 is EaseInOut, not Linear.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum EaseType
	{
		EaseInOut,
		EaseOut,
		EaseIn,
		Linear
	}
}
