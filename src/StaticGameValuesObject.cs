/*
 * Data asset, made from the editor's asset menu, that holds fixed game tuning values. These cover
 * barrel and key door counts per level and for the whole game, feat and rumble dictionaries,
 * mischief thresholds, point values for junk, bot and game events, junk movement distances and
 * caps.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StaticGameValuesObject", menuName = "Widget Satchel/Static Game Values Object")]
public class StaticGameValuesObject : ScriptableObject
{
	[Header("Barrels")]
	public int numberOfBarrelsInLevel1;

	public int numberOfBarrelsInLevel2;

	public int numberOfBarrelsInLevel3;

	public int numberOfBarrelsInLevel4;

	public int numberOfBarrelsInLevel5;

	/// <summary>
	/// The game total is its own field rather than a sum of the five level counts, so edits must
	/// keep the two consistent by hand.
	/// </summary>
	public int numberOfBarrelsInGame;

	[Header("KeyDoors")]
	public int numberOfKeyDoorsInLevel1;

	public int numberOfKeyDoorsInLevel2;

	public int numberOfKeyDoorsInLevel3;

	public int numberOfKeyDoorsInLevel4;

	public int numberOfKeyDoorsInLevel5;

	/// <summary>
	/// This is likewise separate from the per-level key door counts.
	/// </summary>
	public int numberOfKeyDoorsInGame;

	[Space(15f)]
	public FeatsDictionary feats;

	[Space(15f)]
	public RumbleDictionary rumbleAtlas;

	[Header("Mischief Theshholds")]
	public int partialMischiefThreshold;

	public int plentyMischiefThreshold;

	public int enoughMischiefThreshold;

	public int totalMischiefThreshold;

	public int littleMischiefThreshold;

	[Header("Mischief Points: Junk")]
	public int junkTouched;

	public int junkSwatted;

	public int junkWrenched;

	public int junkMagnetized;

	public int junkFlipped;

	public int junkExploded;

	public int junkBroken;

	public int junkDangleHitByJunk;

	public int junkBarrelPiecesHitJunk;

	public int junkMovedTiny;

	public int junkMovedSmall;

	public int junkMovedMedium;

	public int junkMovedLarge;

	public int junkMovedGiant;

	/// <summary>
	/// The five float thresholds line up by name with the five moved-size point fields above.
	/// </summary>
	public float JunkDistanceThresholdTiny;

	public float JunkDistanceThresholdSmall;

	public float JunkDistanceThresholdMedium;

	public float JunkDistanceThresholdLarge;

	public float JunkDistanceThresholdGiant;

	[Header("Mischief Points: Bots")]
	public int mischiefPointsBotFirstWrenched;

	public int mischiefPointsBotSubsequentlyWrenched;

	public int mischiefPointsBotFailedWrench;

	public int mischiefPointsWidgetsRecoveredFromBot;

	public int mischiefPointsBotHoppedUpon;

	public int mischiefPointsBotSpringJump;

	public int mischiefPointsBotMagnetized;

	[Header("Mischief Points: Bot limts")]
	public int mischiefBotWrenchedLimit;

	public int mischiefBotHoppedUponLimit;

	public int mischiefJunkDangleHitLimit;

	public int mischiefJunkBarrelPieceLimit;

	[Header("Mischief Points: Game Events")]
	public int mischiefPointsDestroyedAFabricator;

	public int mischiefPointsOpenedTheShuttlebayDoor;

	public int mischiefPointsKeyDoorOpened;

	public int mischiefPointsOpenedATrapdoor;

	public void barrelAccounting(int barrels, WidgetSatchelScene level)
	{
	}

	public void keyDoorAccounting(int doors, WidgetSatchelScene level)
	{
	}
}
