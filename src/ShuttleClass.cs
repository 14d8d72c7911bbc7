/// <summary>
/// Five shuttle classes run from Node 0 to Landau 4, with NONE at 5.
/// </summary>
public enum ShuttleClass
{
	Node,
	Extractor,
	Britzka,
	Boatswain,
	Landau,
	NONE
}
