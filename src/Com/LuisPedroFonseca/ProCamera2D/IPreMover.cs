/*
 * Hook run with deltaTime before a move, with PrMOrder as its integer order key.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPreMover
	{
		void PreMove(float deltaTime);
		int PrMOrder { get; set; }
	}
}
