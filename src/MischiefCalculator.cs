/*
 * Holds mischief-potential totals split into junk, bots and other, with private arrays of junk,
 * bot, fabricator, trapdoor and door controllers.
 */
using UnityEngine;

public class MischiefCalculator : MonoBehaviour
{
	public bool calculateMischiefPotential = true;
	[Header("Mischief Potential")]
	public int totalMischiefPotential;
	[Space(5f)]
	public int mischiefPotentialJunk;
	public int mischiefPotentialBots;
	public int mischiefPotentialOther;
	private JunkController[] junk;
	private BotController[] bots;
	private FabricatorController[] fabricators;
	private TrapdoorController[] trapdoors;
	private DoorController[] doors;
}
