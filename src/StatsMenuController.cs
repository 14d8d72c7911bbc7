/*
 * Fills the statistics labels from GameManager.currentGameData once, in Start. Elapsed times go
 * through timeToString and the counts go through ToString. Action totals use the "#,##0" format,
 * which groups thousands, so 12345 shows as "12,345" and 0 shows as "0". The labels are not
 * updated again while the menu stays open.
 */
using UnityEngine;
using TMPro;

public class StatsMenuController : MonoBehaviour 
{
  [SerializeField] TextMeshProUGUI realTimeElapsedText;
  [SerializeField] TextMeshProUGUI checkpointReloadsText;
  [SerializeField] TextMeshProUGUI gameTimeElapsedText;
  [SerializeField] TextMeshProUGUI widgetsCollectedText;
  [SerializeField] TextMeshProUGUI widgetsLostText;
  [SerializeField] TextMeshProUGUI widgetsRecoveredText;
  [SerializeField] TextMeshProUGUI widgetsFedToFabricatorsText;
  [SerializeField] TextMeshProUGUI widgetsInSatchelText;
  [SerializeField] TextMeshProUGUI totalJumpsText;
  [SerializeField] TextMeshProUGUI totalSwatsText;
  [SerializeField] TextMeshProUGUI mechanismsToggledText;
  [SerializeField] TextMeshProUGUI explosionsCausedText;
  [SerializeField] TextMeshProUGUI botsWrenchedText;
  [SerializeField] TextMeshProUGUI botsNettedText;
  [SerializeField] TextMeshProUGUI botsHoppedOnText;
  [SerializeField] TextMeshProUGUI junkInterferedWithText;
  [SerializeField] TextMeshProUGUI mischiefPointsText;

  void Start() 
  {
    // Creates a fresh GameData when none is loaded, so opening this menu without a loaded save
    // shows zeroed stats instead of failing on null.
    if(GameManager.currentGameData == null)
      GameManager.currentGameData = new GameData(GameDataSlot.NEW, GameDataSnapshot._current);

    realTimeElapsedText.text = WidgetSatchelUtilities.timeToString(GameManager.currentGameData.realTimeElapsed);
    checkpointReloadsText.text = GameManager.currentGameData.checkpointReloads.ToString();
    gameTimeElapsedText.text = WidgetSatchelUtilities.timeToString(GameManager.currentGameData.gameTimeElapsed);
    widgetsCollectedText.text = GameManager.currentGameData.widgetsCollected.ToString();
    widgetsLostText.text = GameManager.currentGameData.widgetsLost.ToString();
    widgetsRecoveredText.text = GameManager.currentGameData.widgetsRecovered.ToString();
    widgetsFedToFabricatorsText.text = GameManager.currentGameData.widgetsFedToFabricators.ToString();
    // The satchel count is the current widgets total, not a lifetime statistic.
    widgetsInSatchelText.text = GameManager.currentGameData.widgets.ToString();
    // The group separator comes from the current culture, so some locales show 12345 as "12.345"
    // or "12 345".
    totalJumpsText.text = GameManager.currentGameData.totalJumps.ToString("#,##0");
    totalSwatsText.text = GameManager.currentGameData.totalSwats.ToString("#,##0");
    mechanismsToggledText.text = GameManager.currentGameData.mechanismsToggled.ToString("#,##0");
    explosionsCausedText.text = GameManager.currentGameData.explosionsCaused.ToString("#,##0");
    botsWrenchedText.text = GameManager.currentGameData.botsWrenched.ToString("#,##0");
    botsNettedText.text = GameManager.currentGameData.botsNetted.ToString("#,##0");
    // The "hopped on" label shows the botsBooted counter.
    botsHoppedOnText.text = GameManager.currentGameData.botsBooted.ToString("#,##0");
    junkInterferedWithText.text = GameManager.currentGameData.junkInterferedWith.ToString("#,##0");
    mischiefPointsText.text = GameManager.currentGameData.mischiefScore.ToString("#,##0");
  }
	
	/// <summary>
	/// Does nothing, because every value is set once in Start.
	/// </summary>
	void Update() 
  {
	}
}
