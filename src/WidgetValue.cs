/// <summary>
/// Each value equals its amount; ZERO is 0, so default(WidgetValue) is ZERO.
/// </summary>
public enum WidgetValue
{
	ONE = 1,
	THREE = 3,
	FIVE = 5,
	TEN = 10,
	TWENTY = 20,
	FIFTY = 50,
	ZERO = 0
}
