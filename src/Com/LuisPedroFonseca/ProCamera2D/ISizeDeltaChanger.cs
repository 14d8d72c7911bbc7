/*
 * Hook that takes deltaTime and the original size delta and returns an adjusted delta, ordered by
 * SDCOrder.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface ISizeDeltaChanger
	{
		float AdjustSize(float deltaTime, float originalDelta);
		int SDCOrder { get; set; }
	}
}
