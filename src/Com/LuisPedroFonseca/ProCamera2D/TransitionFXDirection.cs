/*
 * Transition axis, either horizontal or vertical; the default is Horizontal.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TransitionFXDirection
	{
		Horizontal,
		Vertical
	}
}
