/*
 * Pairs of world axes the movement uses: XY, XZ or YZ.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum MovementAxis
	{
		XY,
		XZ,
		YZ
	}
}
