/// <summary>
/// Sock ids with a special meaning: none is 0 (boots set it), dog is 1 (the default socks).
/// </summary>
public enum PlayerOutfit
{
	none = 0,
	dog = 1
}
