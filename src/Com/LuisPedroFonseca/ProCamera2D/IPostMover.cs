/*
 * Hook run with deltaTime after a move, with PMOrder as its integer order key.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPostMover
	{
		void PostMove(float deltaTime);
		int PMOrder { get; set; }
	}
}
