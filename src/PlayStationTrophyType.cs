/// <summary>
/// Trophy grades carry values 15, 30 and 90, while PLATINUM is 0 and so the default.
/// </summary>
public enum PlayStationTrophyType
{
	BRONZE = 15,
	SILVER = 30,
	GOLD = 90,
	PLATINUM = 0
}
