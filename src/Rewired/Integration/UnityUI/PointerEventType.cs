/*
 * Pointer source for UI events, either mouse or touch; the default is Mouse.
 */
namespace Rewired.Integration.UnityUI;

public enum PointerEventType
{
	Mouse,
	Touch
}
