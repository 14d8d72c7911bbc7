/// <summary>
/// Five bot kinds, where Regular is 0 and so the default value.
/// </summary>
public enum BotType
{
	Regular,
	Mean,
	Plastic,
	Steel,
	Rubber
}
