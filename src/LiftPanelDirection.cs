/// <summary>
/// Lift panel axis, either HORIZONTAL 0 or VERTICAL 1.
/// </summary>
public enum LiftPanelDirection
{
	HORIZONTAL,
	VERTICAL
}
