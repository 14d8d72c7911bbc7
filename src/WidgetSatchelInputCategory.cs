/// <summary>
/// Input category ids are DEFAULT 0, NES 1, VERTICAL 2 and SNES 3.
/// </summary>
public static class WidgetSatchelInputCategory
{
	public const int DEFAULT = 0;

	public const int NES = 1;

	public const int SNES = 3;

	public const int VERTICAL = 2;
}
