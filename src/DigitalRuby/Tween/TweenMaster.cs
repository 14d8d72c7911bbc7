/*
 * Tween enums: what stopping does to values, and a tween's run state.
 */
namespace DigitalRuby.Tween
{
	public enum TweenStopBehavior { DoNotModify, Complete }
	public enum TweenState { Running, Paused, Stopped }
}
