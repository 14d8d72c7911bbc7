/// <summary>
/// Lift status, either OFF 0 or ON 1.
/// </summary>
public enum LiftStatus
{
	OFF,
	ON
}
