/*
 * When the camera updates: LateUpdate, FixedUpdate, or manually by calling code.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum UpdateType
	{
		LateUpdate,
		FixedUpdate,
		ManualUpdate
	}
}
