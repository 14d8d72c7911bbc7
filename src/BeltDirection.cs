/// <summary>
/// Belt directions are -1 and 1, so casting one to int yields a sign.
/// </summary>
public enum BeltDirection
{
	left = -1,
	right = 1
}
