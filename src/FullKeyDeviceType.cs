/// <summary>
/// Full-key device kinds, with NONE last at 4 rather than zero.
/// </summary>
public enum FullKeyDeviceType
{
	Pro,
	NES,
	SNES,
	GameCube,
	NONE
}
