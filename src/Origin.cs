/// <summary>
/// Anchor origins are CENTER 0, the default, and TOP_LEFT 1.
/// </summary>
public enum Origin
{
	CENTER,
	TOP_LEFT
}
