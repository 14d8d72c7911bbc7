/// <summary>
/// Sixteen terminal entries are numbered 1 to 16 in crew, brief, bots, then manual groups, so the
/// default value 0 matches no member.
/// </summary>
public enum Terminal
{
	expeditiopediaCrewKey = 1,
	expeditiopediaCrewMaggie,
	expeditiopediaCrewAunti,
	expeditiopediaCrewJef,
	expeditiopediaBriefCharter,
	expeditiopediaBriefWacouta,
	expeditiopediaBriefMission,
	expeditiopediaBotsA,
	expeditiopediaBotsB,
	expeditiopediaBotsC,
	expeditiopediaManualFabricators,
	expeditiopediaManualShuttlebay,
	expeditiopediaManualDrum,
	expeditiopediaManualJunk,
	expeditiopediaManualConveyances,
	expeditiopediaManualBoxes
}
