/// <summary>
/// Feat reveal modes are NORMAL 0, SECRET 1 and HIDDEN 2.
/// </summary>
public enum FeatRevealType
{
	NORMAL,
	SECRET,
	HIDDEN
}
