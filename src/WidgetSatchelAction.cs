/*
 * Maps gameplay, menu, shuttle and meta input action names to integer ids, and Rewired's
 * ActionIdFieldInfo attribute tags each one with a category and a display name. The ids 0 through
 * 26 each appear exactly once. Declaration order differs from numeric order, so a new id must
 * avoid the whole range 0 to 26 instead of following its neighbour. Reusing a value would give two
 * names the same action.
 */
using Rewired.Dev;

public static class WidgetSatchelAction
{
	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "Move")]
	public const int MOVE = 0;

	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "Jump")]
	public const int JUMP = 1;

	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "Swat")]
	public const int SWAT = 2;

	/// <summary>
	/// DUCK is 5 though declared after SWAT, and PAUSE and VIEW_STASH below take 3 and 4.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "Duck")]
	public const int DUCK = 5;

	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "Pause")]
	public const int PAUSE = 3;

	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "View Stash")]
	public const int VIEW_STASH = 4;

	/// <summary>
	/// The camera ids run backwards here: horizontal is 18 and vertical is 17.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "Camera Horizontal")]
	public const int CAMERA_HORIZONTAL = 18;

	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "Camera Vertical")]
	public const int CAMERA_VERTICAL = 17;

	/// <summary>
	/// Menu actions occupy ids 11 to 16, plus 19, 20 and 23.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Select Vertical")]
	public const int SELECT_VERTICAL = 13;

	[ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Select Horizontal")]
	public const int SELECT_HORIZONTAL = 14;

	[ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Confirm")]
	public const int CONFIRM = 11;

	[ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Back")]
	public const int BACK = 12;

	[ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Skip")]
	public const int SKIP = 15;

	[ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Alternate")]
	public const int ALTERNATE = 16;

	[ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Page Left")]
	public const int PAGE_LEFT = 19;

	[ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Page Right")]
	public const int PAGE_RIGHT = 20;

	/// <summary>
	/// Shuttle actions take the contiguous block of ids 6 to 10.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Shuttle", friendlyName = "Shuttle Horizontal")]
	public const int SHUTTLE_HORIZONTAL = 6;

	[ActionIdFieldInfo(categoryName = "Shuttle", friendlyName = "Shuttle Vertical")]
	public const int SHUTTLE_VERTICAL = 7;

	[ActionIdFieldInfo(categoryName = "Shuttle", friendlyName = "Shuttle Action 1")]
	public const int SHUTTLE_ACTION_1 = 8;

	[ActionIdFieldInfo(categoryName = "Shuttle", friendlyName = "Shuttle Action 2")]
	public const int SHUTTLE_ACTION_2 = 9;

	[ActionIdFieldInfo(categoryName = "Shuttle", friendlyName = "Shuttle Action 3")]
	public const int SHUTTLE_ACTION_3 = 10;

	/// <summary>
	/// HORIZONTAL and VERTICAL display as Noclip Horizontal and Noclip Vertical under the Gameplay
	/// category.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "Noclip Horizontal")]
	public const int HORIZONTAL = 21;

	[ActionIdFieldInfo(categoryName = "Gameplay", friendlyName = "Noclip Vertical")]
	public const int VERTICAL = 22;

	[ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Mouse Scroll")]
	public const int MOUSE_SCROLL = 23;

	/// <summary>
	/// The Meta entries, ids 24 to 26, are named for input kinds rather than actions.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Meta", friendlyName = "An analog input")]
	public const int ANALOG_STICK = 24;

	[ActionIdFieldInfo(categoryName = "Meta", friendlyName = "An SNES button")]
	public const int SNES_BUTTON = 25;

	[ActionIdFieldInfo(categoryName = "Meta", friendlyName = "Joy-Con button")]
	public const int JOYCON_BUTTON = 26;
}
