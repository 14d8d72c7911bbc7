/*
 * Trigger area shapes, circle or rectangle; the default value is CIRCLE.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TriggerShape
	{
		CIRCLE,
		RECTANGLE
	}
}
