/// <summary>
/// String categories are NONE 0, DESCRIPTION 1 and DESCRIPTION_SECRET 2.
/// </summary>
public enum LocalizedStringCategory
{
	NONE,
	DESCRIPTION,
	DESCRIPTION_SECRET
}
