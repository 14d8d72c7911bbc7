/// <summary>
/// Six fabricatable junk kinds, from OneSprocket at 0 to OutOfOrder at 5.
/// </summary>
public enum FabricatableJunkType
{
	OneSprocket,
	Toolbox,
	CrtDisplay,
	CloisterDrum,
	BunchaJunk,
	OutOfOrder
}
