/// <summary>
/// Layer numbers for gameObject.layer and 1 << X masks. DEFAULT is Unity's built-in layer 0; the
/// game's own layers take the first user layers: TERRAIN 8, JUNK 9, BOTS 10, PLAYER 11,
/// PLAYER_STUNNED 12, DANGLES 13, DEBUG 14.
/// </summary>
public static class PhysicsLayer
{
	public const int DEFAULT = 0;
	public const int TERRAIN = 8;
	public const int JUNK = 9;
	public const int BOTS = 10;
	public const int PLAYER = 11;
	public const int PLAYER_STUNNED = 12;
	public const int DANGLES = 13;
	public const int DEBUG = 14;
}
