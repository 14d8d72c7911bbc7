/// <summary>
/// Power state, either OFF 0, the default, or ON 1.
/// </summary>
public enum PowerState
{
	OFF,
	ON
}
