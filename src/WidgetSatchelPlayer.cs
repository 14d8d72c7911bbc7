/// <summary>
/// Rewired player id constants, each tagged with a display name; Player1 to Player4 use ids 0 to 3,
/// while System uses 9999999 so it stays clear of the player ids.
/// </summary>
public static class WidgetSatchelPlayer
{
	[Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
	public const int SYSTEM = 9999999;
	[Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player1")]
	public const int PLAYER1 = 0;
	[Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player2")]
	public const int PLAYER2 = 1;
	[Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player3")]
	public const int PLAYER3 = 2;
	[Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player4")]
	public const int PLAYER4 = 3;
}
