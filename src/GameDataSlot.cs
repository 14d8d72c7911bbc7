/// <summary>
/// Save slots A, B and C are 1 to 3 and NEW is 4, so 0 is unnamed.
/// </summary>
public enum GameDataSlot
{
	A = 1,
	B,
	C,
	NEW
}
