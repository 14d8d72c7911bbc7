/*
 * Holds the game's fixed colours as static readonly Unity Color values: main, accent and highlight
 * tints per level, a trinket colour, and an array that gathers the six main colours. Every colour
 * uses the three-argument Color constructor, so alpha is 1.
 */
using UnityEngine;

/// <summary>
/// The level palette: a main, an accent and a highlight colour per level. LEVEL_COLORS holds the
/// main colours by level number (0 to 5), as TrinketObject.foundInLevel indexes it.
/// </summary>
public static class WidgetSatchelColors
{
	public static readonly Color LEVEL0_MAIN = new Color(0.22f, 0.27f, 0.36f);
	public static readonly Color LEVEL0_ACCENT1 = new Color(0.55f, 0.62f, 0.72f);
	public static readonly Color LEVEL0_HIGHLIGHT = new Color(0.85f, 0.89f, 0.95f);

	/// <summary>
	/// Levels 1 and 3 define no ACCENT1, so code that picks an accent by level number cannot expect
	/// one for every level.
	/// </summary>
	public static readonly Color LEVEL1_MAIN = new Color(0.16f, 0.42f, 0.55f);
	public static readonly Color LEVEL1_HIGHLIGHT = new Color(0.55f, 0.87f, 0.95f);

	public static readonly Color LEVEL2_MAIN = new Color(0.48f, 0.27f, 0.14f);
	public static readonly Color LEVEL2_ACCENT1 = new Color(0.80f, 0.55f, 0.30f);
	public static readonly Color LEVEL2_HIGHLIGHT = new Color(0.98f, 0.80f, 0.50f);

	public static readonly Color LEVEL3_MAIN = new Color(0.22f, 0.45f, 0.24f);
	public static readonly Color LEVEL3_HIGHLIGHT = new Color(0.65f, 0.92f, 0.55f);

	public static readonly Color LEVEL4_MAIN = new Color(0.40f, 0.20f, 0.45f);
	public static readonly Color LEVEL4_ACCENT1 = new Color(0.70f, 0.45f, 0.78f);
	public static readonly Color LEVEL4_HIGHLIGHT = new Color(0.92f, 0.75f, 0.98f);

	public static readonly Color LEVEL5_MAIN = new Color(0.52f, 0.14f, 0.16f);
	public static readonly Color LEVEL5_ACCENT1 = new Color(0.85f, 0.35f, 0.30f);
	public static readonly Color LEVEL5_HIGHLIGHT = new Color(1.00f, 0.70f, 0.55f);

	public static readonly Color TRINKET_THEME = new Color(0.95f, 0.78f, 0.25f);

	/// <summary>
	/// Static fields are initialised in textual order, so this array must stay below the six MAIN
	/// fields; moved above them, it would copy their default, fully transparent values. A level
	/// above 5 or below 0 throws IndexOutOfRangeException.
	/// </summary>
	public static readonly Color[] LEVEL_COLORS = { LEVEL0_MAIN, LEVEL1_MAIN, LEVEL2_MAIN, LEVEL3_MAIN, LEVEL4_MAIN, LEVEL5_MAIN };
}
