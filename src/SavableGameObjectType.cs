/// <summary>
/// Seventeen savable object kinds, where NULL at 0 is the default.
/// </summary>
public enum SavableGameObjectType
{
	NULL,
	WIDGET,
	SOCKS,
	TRINKET,
	TERMINAL,
	BOT,
	JUNK,
	BELT,
	LIFT,
	SCISSOR_LIFT,
	DOOR,
	PILLAR,
	TRAPDOOR,
	SWITCH,
	CONSOLE,
	SENSOR,
	FABRICATOR
}
