/// <summary>
/// Names the two axes, X and Y, with implicit values 0 and 1.
/// </summary>
public enum Axis
{
	X,
	Y
}
