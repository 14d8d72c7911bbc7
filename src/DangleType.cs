/// <summary>
/// Four dangle kinds, with LOOP first at 0 as the default.
/// </summary>
public enum DangleType
{
	LOOP,
	FRAY_1,
	FRAY_2,
	THING
}
