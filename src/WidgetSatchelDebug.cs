/*
 * Drives an in-game debug console: buttons, toggles and sliders call the handlers here, which
 * award or clear items, move the player to level entry points, jump to scenes or saved level
 * snapshots, and override the widget count, elapsed time and time scale. OnEnable must run before
 * any handler, because it looks up the player, camera and transition objects the handlers use and
 * greys out buttons whose entry point or snapshot is missing. State is shared mostly through
 * GameManager's static events and current game data, plus three static cheat flags that other code
 * can read without a reference to this component. The slider-driven overrides pass their work to a
 * Timer instead of applying it inline.
 */
using BrariZo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WidgetSatchelDebug : MonoBehaviour
{
	//CHEATS
	[SerializeField] public Toggle noclipToggle;
	[SerializeField] public Toggle botproofToggle;
	[SerializeField] public Toggle weightlessToggle;

	/// <summary>
	/// Static, so the flags hold one value for the whole game and survive this panel being
	/// disabled; the handlers below set them from the toggle values.
	/// </summary>
	public static bool noclip;
	public static bool  botproof;
	public static bool weightless;
	/// <summary>
	/// Guard against re-entry: setting a Toggle's isOn from code fires its change event, which
	/// calls another cheat handler. While this is false, that nested handler skips its own toggle
	/// switching.
	/// </summary>
	public bool togglesEnabled = true;

	//LEVELS
	[SerializeField] public Button buttonCheckpointStart;
	[SerializeField] public Button buttonCheckpoint1;
	[SerializeField] public Button buttonCheckpoint2;
	[SerializeField] public Button buttonCheckpoint3;
	[SerializeField] public Button buttonCheckpoint4;
	[SerializeField] public Button buttonCheckpoint5;
	[SerializeField] public Button buttonCheckpointElevatorA;
	[SerializeField] public Button buttonCheckpointElevatorB;
	[SerializeField] public Button buttonCheckpointAlternate;

	[SerializeField] public Button buttonSnapshotLevel1;
	[SerializeField] public Button buttonSnapshotLevel2;
	[SerializeField] public Button buttonSnapshotLevel3;
	[SerializeField] public Button buttonSnapshotLevel4;
	[SerializeField] public Button buttonSnapshotLevel5;
	

	//WIDGETS
	[SerializeField] public Slider widgetsOnes;
	[SerializeField] public Slider widgetsTens;
	[SerializeField] public Slider widgetsHundreds;
	[SerializeField] public TextMeshProUGUI onesText;
	[SerializeField] public TextMeshProUGUI tensText;
	[SerializeField] public TextMeshProUGUI hundredsText;
	[SerializeField] public TextMeshProUGUI hudWidgetsText;

	//TIME
	[SerializeField] public Slider timeHours;
	[SerializeField] public Slider timeMinutes;
	[SerializeField] public Slider timeSeconds;
	[SerializeField] public TextMeshProUGUI hoursText;
	[SerializeField] public TextMeshProUGUI minutesText;
	[SerializeField] public TextMeshProUGUI secondsText;
	[SerializeField] public TextMeshProUGUI timeElapsedText;
	/// <summary>
	/// The HUD's gameTimeElapsed is both read to fill the time sliders on enable and overwritten by
	/// the time override.
	/// </summary>
	[SerializeField] public HudController hud;

	//GAMEPLAY
	[SerializeField] public Slider timeScaleSlider;
	[SerializeField] public TextMeshProUGUI timeScaleText;

	/// <summary>
	/// Filled by name lookups in OnEnable; the move, noclip and transition handlers use them and
	/// fail if OnEnable has not run first.
	/// </summary>
	PlayerController sprocket;
	GameObject cameraObject;
	TransitionController transitionController;

	/// <summary>
	/// Raises the award event only when it has a subscriber, so with none attached the call does
	/// nothing. The other award methods and clearDoohickeys use the same null check.
	/// </summary>
	public static void awardWrench()
	{
		if (GameManager.onAwardDoohickey != null) GameManager.onAwardDoohickey(DoohickeyType.Wrench);
	}
	public static void awardBoots()
	{
		if (GameManager.onAwardDoohickey != null) GameManager.onAwardDoohickey(DoohickeyType.Boots);
	}

	public static void awardMagnet()
	{
		if (GameManager.onAwardDoohickey != null) GameManager.onAwardDoohickey(DoohickeyType.Magnet);
	}

	public static void awardKey()
	{
		if (GameManager.onAwardDoohickey != null) GameManager.onAwardDoohickey(DoohickeyType.Key);
	}
	public static void awardAntigrav()
	{
		// The anti-grav award raises the event with DoohickeyType.Satchel, so a change to that
		// mapping belongs here.
		if (GameManager.onAwardDoohickey != null) GameManager.onAwardDoohickey(DoohickeyType.Satchel);
	}

	public static void clearDoohickeys()
	{
		if (GameManager.onClearDoohickeys != null) GameManager.onClearDoohickeys();
	}

	/// <summary>
	/// Writes the count straight into the current game data without raising an event, so any
	/// display has to be updated separately, as widgetsOverrideHandler does.
	/// </summary>
	public static void widgetsOverride(int value)
	{
		GameManager.currentGameData.widgets = value;
	}

	/// <summary>
	/// Runs each time the console is shown, so the object lookups and button states reflect the
	/// scene loaded at that moment.
	/// </summary>
	void OnEnable()
	{
		//set button states
		sprocket = GameObject.Find("Sprocket").GetComponent<PlayerController>();
		cameraObject = GameObject.Find("Camera");
		transitionController = GameObject.Find("Screen Transition").GetComponent<TransitionController>();

		//checkpoint states
		if (!LevelController.instance.enterPoints.ContainsKey(EnterPointType.START)) { buttonCheckpointStart.interactable = false; }
		if (!LevelController.instance.enterPoints.ContainsKey(EnterPointType.CHECKPOINT_1)) { buttonCheckpoint1.interactable = false; }
		if (!LevelController.instance.enterPoints.ContainsKey(EnterPointType.CHECKPOINT_2)) { buttonCheckpoint2.interactable = false; }
		if (!LevelController.instance.enterPoints.ContainsKey(EnterPointType.CHECKPOINT_3)) { buttonCheckpoint3.interactable = false; }
		if (!LevelController.instance.enterPoints.ContainsKey(EnterPointType.CHECKPOINT_4)) { buttonCheckpoint4.interactable = false; }
		if (!LevelController.instance.enterPoints.ContainsKey(EnterPointType.CHECKPOINT_5)) { buttonCheckpoint5.interactable = false; }
		if (!LevelController.instance.enterPoints.ContainsKey(EnterPointType.ELEVATOR_A)) { buttonCheckpointElevatorA.interactable = false; }
		if (!LevelController.instance.enterPoints.ContainsKey(EnterPointType.ELEVATOR_B)) { buttonCheckpointElevatorB.interactable = false; }
		if (!LevelController.instance.enterPoints.ContainsKey(EnterPointType.ALTERNATE)) { buttonCheckpointAlternate.interactable = false; }

		//snapshot states
		if (!SaveOperations.checkForGameData(GameManager.currentGameData.gameDataSlot, GameDataSnapshot._level1)) { buttonSnapshotLevel1.interactable = false; }
		if (!SaveOperations.checkForGameData(GameManager.currentGameData.gameDataSlot, GameDataSnapshot._level2)) { buttonSnapshotLevel2.interactable = false; }
		if (!SaveOperations.checkForGameData(GameManager.currentGameData.gameDataSlot, GameDataSnapshot._level3)) { buttonSnapshotLevel3.interactable = false; }
		if (!SaveOperations.checkForGameData(GameManager.currentGameData.gameDataSlot, GameDataSnapshot._level4)) { buttonSnapshotLevel4.interactable = false; }
		if (!SaveOperations.checkForGameData(GameManager.currentGameData.gameDataSlot, GameDataSnapshot._level5)) { buttonSnapshotLevel5.interactable = false; }

		//widget state
		widgetsHundreds.value = Mathf.Floor(GameManager.currentGameData.widgets / 100);
		// Counts below ten get tens 0 and ones equal to the count, which is what the digit split
		// below would also give.
		if (GameManager.currentGameData.widgets < 10)
		{
			widgetsTens.value = 0;
			widgetsOnes.value = GameManager.currentGameData.widgets;
		}
		else
		{
			// The hundreds, tens and ones sliders each take one digit of the current count.
			widgetsTens.value = Mathf.Floor(GameManager.currentGameData.widgets / 10 % 10);
			// For example, 147 gives hundreds 1, tens 4 and ones 7. Integer division already
			// truncates, so the Floor calls change nothing.
			widgetsOnes.value = GameManager.currentGameData.widgets % 10;
		}

		//time state
		timeHours.value = WidgetSatchelUtilities.getHoursFromTime(hud.gameTimeElapsed);
		timeMinutes.value = WidgetSatchelUtilities.getMinutesFromTime(hud.gameTimeElapsed);
		timeSeconds.value = WidgetSatchelUtilities.getSecondsFromTime(hud.gameTimeElapsed);
	}


	//cheats:doohickies
	//wrench
	public void awardWrenchHandler()
	{
		// Thin instance wrapper over the static award method so a UI event can target it; the
		// award and clear handlers below follow the same pattern.
		awardWrench();
	}

	//boots
	public void awardBootsHandler()
	{
		awardBoots();
	}

	//magnet
	public void awardMagnetHandler()
	{
		awardMagnet();
	}

	//key
	public void awardKeyHandler()
	{
		awardKey();
	}

	//anti-grav
	public void awardAntigravHandler()
	{
		awardAntigrav();
	}

	//clearDoohickies
	public void clearDoohickeysHandler()
	{
		clearDoohickeys();
	}

	//allSocks
	public void allSocksHandler()
	{
		// Fires the sock event for ids 0 through 30 (31 calls), then the trinket event for ids 31
		// through 38 (8 calls). Unlike the award methods, neither event is null-checked here.
		for (int i = 0; i <= 30; i++)
		{
			GameManager.onCollectSocks(i);
		}

		for (int i = 31; i <= 38; i++)
		{
			GameManager.onCollectTrinket(i);
		}
	}


	//cheats:levels
	//moveToStart
	public void moveToStartHandler()
	{
		// Moves the player to the entry point's world position, then snaps the camera so the view
		// does not pan across the level to catch up. Each move handler below repeats this pair.
		sprocket.transform.position = LevelController.instance.enterPoints[EnterPointType.START].transform.position;
		setCameraPosition();
	}

	//moveToCheckpoint1
	public void moveToCheckpoint1Handler()
	{
		sprocket.transform.position = LevelController.instance.enterPoints[EnterPointType.CHECKPOINT_1].transform.position;
		setCameraPosition();
	}

	//moveToCheckpoint2
	public void moveToCheckpoint2Handler()
	{
		sprocket.transform.position = LevelController.instance.enterPoints[EnterPointType.CHECKPOINT_2].transform.position;
		setCameraPosition();
	}

	//moveToCheckpoint3
	public void moveToCheckpoint3Handler()
	{
		sprocket.transform.position = LevelController.instance.enterPoints[EnterPointType.CHECKPOINT_3].transform.position;
		setCameraPosition();
	}

	//moveToCheckpoint4
	public void moveToCheckpoint4Handler()
	{
		sprocket.transform.position = LevelController.instance.enterPoints[EnterPointType.CHECKPOINT_4].transform.position;
		setCameraPosition();
	}

	//moveToCheckpoint5
	public void moveToCheckpoint5Handler()
	{
		sprocket.transform.position = LevelController.instance.enterPoints[EnterPointType.CHECKPOINT_5].transform.position;
		setCameraPosition();
	}

	//moveToElevatorA
	public void moveToElevatorAHandler()
	{
		sprocket.transform.position = LevelController.instance.enterPoints[EnterPointType.ELEVATOR_A].transform.position;
		setCameraPosition();
	}

	//moveToElevatorB
	public void moveToElevatorBHandler()
	{
		sprocket.transform.position = LevelController.instance.enterPoints[EnterPointType.ELEVATOR_B].transform.position;
		setCameraPosition();
	}

	//moveToAlternate
	public void moveToAlternateHandler()
	{
		sprocket.transform.position = LevelController.instance.enterPoints[EnterPointType.ALTERNATE].transform.position;
		setCameraPosition();
	}

	public void setCameraPosition()
	{
		// Centres the camera on the player's x and y and fixes z at -10, keeping the camera behind
		// the 2D scene plane at the same depth each time.
		cameraObject.transform.position = new Vector3(sprocket.transform.position.x, sprocket.transform.position.y, -10);
	}



	//cheats:snapshots
	//skipToLevel1
	public void skipToLevel1Handler()
	{
		// Resumes music by calling the pause event with false, and resets the entry point to START
		// so the new scene spawns the player at its start point.
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.level1, true, true);
	}

	//skipToLevel2
	public void skipToLevel2Handler()
	{
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.level2, true, true);
	}

	//skipToLevel3
	public void skipToLevel3Handler()
	{
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.level3, true, true);
	}

	//skipToLevel4
	public void skipToLevel4Handler()
	{
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.level4, true, true);
	}

	//skipToLevel5
	public void skipToLevel5Handler()
	{
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.level5, true, true);
	}

	//skipToShuttlebay
	public void skipToShuttlebayHandler()
	{
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.levelShuttlebay, true, true);
	}

	//skipToCutscene1
	public void skipToCutscene1Handler()
	{
		// Cutscene skips first restore Time.timeScale to the configured default, which
		// overrideTimescaleHandler may have changed; the level skips above leave Time.timeScale as
		// it is.
		Time.timeScale = GameManager.defaultTimeScale;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.cutscene1, true, true);
	}

	//skipToCutscene2
	public void skipToCutscene2Handler()
	{
		Time.timeScale = GameManager.defaultTimeScale;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.cutscene2, true, true);
	}

	//skipToCutscene3
	public void skipToCutscene3Handler()
	{
		Time.timeScale = GameManager.defaultTimeScale;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.cutscene3, true, true);
	}

	//skipToCutscene4
	public void skipToCutscene4Handler()
	{
		Time.timeScale = GameManager.defaultTimeScale;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.cutscene4, true, true);
	}

	//skipToCutscene5
	public void skipToCutscene5Handler()
	{
		Time.timeScale = GameManager.defaultTimeScale;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.cutscene5, true, true);
	}

	//skipToCutscene6
	public void skipToCutscene6Handler()
	{
		Time.timeScale = GameManager.defaultTimeScale;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.cutscene6, true, true);
	}

	//skipToCutscene7
	public void skipToCutscene7Handler()
	{
		Time.timeScale = GameManager.defaultTimeScale;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.cutscene7, true, true);
	}

	//skipToCutscene8
	public void skipToCutscene8Handler()
	{
		Time.timeScale = GameManager.defaultTimeScale;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		transitionController.transitionToScene(WidgetSatchelScene.cutscene8, true, true);
	}

	//skipToOperationsDeck
	public void skipToOperationsDeckHandler()
	{
		// Unlike the other skips, this one leaves currentEnterPoint at its current value, so the
		// player enters at whatever point was last stored.
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		transitionController.transitionToScene(WidgetSatchelScene.levelOperationsDeck, true, true);
	}

	//skipToLab
	public void skipToLabSceneHandler()
	{
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		GameManager.currentGameData.currentEnterPoint = EnterPointType.START;
		// The lab and snapshot transitions pass false as the first flag, where the level and
		// cutscene skips pass true.
		transitionController.transitionToScene(WidgetSatchelScene.LAB, false, true);
	}

	//loadSnapshotLevel1
	public void loadSnapshotLevel1Handler()
	{
		loadSnapshot(GameDataSnapshot._level1, WidgetSatchelScene.level1);
	}

	//loadSnapshotLevel2
	public void loadSnapshotLevel2Handler()
	{
		loadSnapshot(GameDataSnapshot._level2, WidgetSatchelScene.level2);
	}

	//loadSnapshotLevel3
	public void loadSnapshotLevel3Handler()
	{
		loadSnapshot(GameDataSnapshot._level3, WidgetSatchelScene.level3);
	}

	//loadSnapshotLevel4
	public void loadSnapshotLevel4Handler()
	{
		loadSnapshot(GameDataSnapshot._level4, WidgetSatchelScene.level4);
	}

	//loadSnapshotLevel5
	public void loadSnapshotLevel5Handler()
	{
		loadSnapshot(GameDataSnapshot._level5, WidgetSatchelScene.level5);
	}

	private void loadSnapshot(GameDataSnapshot snapshot, WidgetSatchelScene scene)
	{
		//load snapshot data to current game data
		SaveOperations.setCurrentGameData(SaveOperations.gameDatas[GameManager.currentGameData.gameDataSlot][snapshot]);

		//transition to level screen
		transitionController.transitionToScene(scene, false, true);
	}


	//cheats:cheats
	//noclip
	public void cheatHandlerNoclip(bool value)
	{
		//switch off the other cheat toggles
		if(togglesEnabled)
		{
			// The cleanup runs whether noclip is being switched on or off. Turning the other two
			// toggles off fires their handlers, which clear their static flags but skip touching
			// the noclip toggle because the guard is down.
			togglesEnabled = false;
			botproofToggle.isOn = false;
			weightlessToggle.isOn = false;
			togglesEnabled = true;
		}

		noclip = value;
		// Besides the static flag, noclip is pushed straight to the player controller, so the
		// player needs to exist before the toggle is used.
		sprocket.toggleNoclip(value);
	}

	//botproof
	public void cheatHandlerBotproof(bool value)
	{
		//switch off the noclip toggle
		if (togglesEnabled)
		{
			// Botproof and weightless each clear only noclip, so these two can be on together
			// while noclip excludes both.
			togglesEnabled = false;
			noclipToggle.isOn = false;
			togglesEnabled = true;
		}

		botproof = value;
	}

	//weightless
	public void cheatHandlerWeightless(bool value)
	{
		//switch off the noclip toggle
		if (togglesEnabled)
		{
			togglesEnabled = false;
			noclipToggle.isOn = false;
			togglesEnabled = true;
		}

		weightless = value;
	}

	//widgets
	public void widgetsOverrideHandler()
	{
		float delay = 250f;
		// The Timer is built with a delay of 250, a count of 1 and no completion callback; the
		// slider values are read inside the callback, not when the handler is called.
		Timer widgetUpdater = new Timer(delay, () =>
		{
			//set value
			widgetsOverride((int)(widgetsHundreds.value * 100 + widgetsTens.value * 10 + widgetsOnes.value));

			//update console labels
			onesText.text = "XX" + widgetsOnes.value.ToString();
			tensText.text = "X" + widgetsTens.value.ToString() + "X";
			hundredsText.text = widgetsHundreds.value.ToString() + "XX";

			//update hud label
			hudWidgetsText.text = (widgetsHundreds.value * 100 + widgetsTens.value * 10 + widgetsOnes.value).ToString();
		}, 1, null, false);
		widgetUpdater.start(true);
	}

	//time
	public void timeOverrideHandler()
	{
		float delay = 250f;
		Timer timeUpdater = new Timer(delay, () =>
		{
			//set value
			hud.gameTimeElapsed = (timeHours.value * 60 * 60) + (timeMinutes.value * 60) + timeSeconds.value;

			//update console labels
			hoursText.text = timeHours.value + ";" + "XX;XX.X";
			// The "00" format pads minutes and seconds to two digits, so 5 shows as 05; hours are
			// not padded.
			minutesText.text = "X;" + timeMinutes.value.ToString("00") + ";XX.X";
			secondsText.text = "X;XX;" + timeSeconds.value.ToString("00") + ".X";

			//update play console
			timeElapsedText.text = WidgetSatchelUtilities.segmentedTimeToString(timeHours.value, timeMinutes.value, timeSeconds.value, 0, true);

		}, 1, null, false);
		timeUpdater.start(true);
	}

	//randomTime
	public void randomizeTimeHandler()
	{
		// System.Random.Next excludes its upper bound, so hours fall in 0 to 2 and minutes and
		// seconds in 0 to 59. Setting the slider values may fire their change events.
		timeHours.value = WidgetSatchelUtilities.randomRumber.Next(0, 3);
		timeMinutes.value = WidgetSatchelUtilities.randomRumber.Next(0, 60);
		timeSeconds.value = WidgetSatchelUtilities.randomRumber.Next(0, 60);
	}

	//overrideTimescale
	public void overrideTimescaleHandler(float sliderValue)
	{
		float delay = 250f;
		Timer overrideTimescaleTimer = new Timer(delay, () =>
		{
			//set value
			if(sliderValue == 1)
			{
				// Only the stored default changes here; Time.timeScale picks it up when a cutscene
				// skip or other code applies the default.
				GameManager.defaultTimeScale = 0.25f;
				timeScaleText.text = "0.25";
			}
			else if(sliderValue == 2)
			{
				GameManager.defaultTimeScale = 0.5f;
				timeScaleText.text = "0.5";
			}
			else if (sliderValue == 3)
			{
				GameManager.defaultTimeScale = 1f;
				timeScaleText.text = "1.0";
			}
			else if (sliderValue == 4)
			{
				GameManager.defaultTimeScale = 2f;
				timeScaleText.text = "2.0";
			}
			else if (sliderValue == 5)
			{
				GameManager.defaultTimeScale = 5f;
				timeScaleText.text = "5.0";
			}
			else if (sliderValue == 6)
			{
				GameManager.defaultTimeScale = 10f;
				timeScaleText.text = "10.0";
			}
		}, 1, null, false);
		// The slider value is captured by the callback when the handler is called, so a later
		// slider move starts its own Timer with its own value.
		overrideTimescaleTimer.start(true);
	}
}
