/*
 * Whether a trigger turns rails off or on; Disable is 0.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TriggerRailsMode
	{
		Disable,
		Enable
	}
}
