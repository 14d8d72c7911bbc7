/// <summary>
/// Belt speeds carry values 0, 1, 3, 6 and 10, and off is zero, the default.
/// </summary>
public enum BeltSpeed
{
	off = 0,
	slow = 1,
	medium = 3,
	fast = 6,
	crazy = 10
}
