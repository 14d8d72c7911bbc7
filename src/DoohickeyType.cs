/// <summary>
/// Seven doohickey kinds; Wrench at 0 is the default and Nothing sits at 5.
/// </summary>
public enum DoohickeyType
{
	Wrench,
	Satchel,
	Boots,
	Key,
	Magnet,
	Nothing,
	Barrel
}
