/*
 * Hook that takes deltaTime and the original size and returns a replacement size, ordered by
 * SOOrder.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface ISizeOverrider
	{
		float OverrideSize(float deltaTime, float originalSize);
		int SOOrder { get; set; }
	}
}
