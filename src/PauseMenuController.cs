/*
 * Runs the in-game pause overlay on top of MenuScreenController. Update polls input while
 * HudController.allowPause is set, and uses canvas.enabled as the paused state. When closed, PAUSE
 * or VIEW_STASH opens it; when open, BACK, PAUSE and a held PAGE_LEFT plus PAGE_RIGHT combination
 * navigate, unpause or open a debug menu. pause freezes time, shows the chosen menu and caches the
 * input layout. unpause plays the exit animation, and exitComplete restores time scale, music and
 * the cached layout. The Steam overlay also triggers a pause when the ecosystem is Steam.
 */
using BrariZo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PauseMenuController : MenuScreenController
{
	Animator animator;

	public WidgetSatchelIntEvent onPauseInput;

	[Header("Menus")]
	public MenuController pauseMenu;
	public MenuController collectionMenu;
	public MenuController optionsMenu;
	public MenuController debugMenu;
	/// <summary>
	/// True between optionsButtonHandler and leaving the options menu. It suppresses the footer
	/// swap animation and makes unpause restore HUD and footer.
	/// </summary>
	bool inOptionsMenus;
	bool inDebugMenu;

	[Header("Canvas")]
	public Canvas canvas;

	public HudController hud;
	public MischiefScoreDisplay mischiefScoreDisplay;
	public GameObject footer;

	bool debugTimerEngaged;

	/// <summary>
	/// The input layout captured on pause and restored by exitComplete, unless noclip is on.
	/// </summary>
	int cachedInputLayout;

	/* === Core Functions === */

	public override void Awake()
	{
		base.Awake();
		// The menu event system stays off until pause, so menu selection does not react during
		// play.
		eventSystem.enabled = false;
		animator = GetComponent<Animator>();
		pauseMenu.onMenuDisabled += menuDisabledHandler;
		pauseMenu.onMenuEnabled += menuEnabledHandler;
		collectionMenu.onMenuDisabled += menuDisabledHandler;
		collectionMenu.onMenuEnabled += menuEnabledHandler;

		if (WidgetSatchelPlatform.ecosystem == "Steam")
		{
			SteamIntegration.onSteamOverlayEvent += pauseOnSteamOverlay;
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (WidgetSatchelPlatform.ecosystem == "Steam")
		{
			SteamIntegration.onSteamOverlayEvent -= pauseOnSteamOverlay;
		}
	}

	void pauseOnSteamOverlay(bool overlayEnabled)
	{
		Debug.Log("Overlay invoked!");
		if (overlayEnabled)
		{
			// A frozen time scale means the game is already paused, so the overlay does not pause
			// it a second time.
			if (Time.timeScale != 0f)
			{
				Debug.Log("Game paused!");
				pause(false);
			}
		}
	}

	/* === Update === */

	void Update()
	{
		if(HudController.allowPause)
		{
			if (!canvas.enabled)
			{
				if (ControllerManager.getButtonDown(WidgetSatchelAction.PAUSE))
				{
					pause(false);
				}
				else if (ControllerManager.getButtonDown(WidgetSatchelAction.VIEW_STASH))
				{
					pause(true);
				}
			}
			else
			{
				// In the debug menu only BACK is handled, which returns to the pause menu.
				if (inDebugMenu)
				{
					if (ControllerManager.getButtonDown(WidgetSatchelAction.BACK))
					{
						closeDebugMenu();
					}
				}
				else
				{
					if (ControllerManager.getButtonDown(WidgetSatchelAction.BACK))
					{
						backHandler();
					}
					else if (ControllerManager.getButtonDown(WidgetSatchelAction.PAUSE))
					{
						unpause();
					}
					else if (!debugTimerEngaged
						&& ControllerManager.getButton(WidgetSatchelAction.PAGE_LEFT)
						&& ControllerManager.getButton(WidgetSatchelAction.PAGE_RIGHT))
					{
						startDebugTimer();
						debugTimerEngaged = true;
					}
				}
			}
		}
	}

	void startDebugTimer()
	{
		// A placeholder timer gives the closures below a variable to capture. It is replaced by
		// the real timer before it starts.
		Timer debugTimer = new Timer(1f, null);

		Timer.TimerEvent tick = () =>
		{
			// Releasing either page button before completion stops and destroys the timer and
			// clears the flag, so the hold can be tried again.
			if (!debugTimerEngaged
						|| !ControllerManager.getButton(WidgetSatchelAction.PAGE_LEFT)
						|| !ControllerManager.getButton(WidgetSatchelAction.PAGE_RIGHT))
			{
				debugTimer.stop(true);
				debugTimer.destroy();
				debugTimer = null;
				debugTimerEngaged = false;
				Debug.Log("tick!");
			}
		};

		Timer.TimerEvent complete = () =>
		{
			debugTimerEngaged = false;
			changeMenu(debugMenu, true);
			inDebugMenu = true;
			Debug.Log("complete!");
		};

		debugTimer = new Timer(100f, complete, 50, tick);
		debugTimer.start(true);
	}

	public void closeDebugMenu()
	{
		inDebugMenu = false;
		changeMenu(pauseMenu, true);
	}

	public void pause(bool directToStashMenu)
	{
		// Re-fetched here so pause works even if called before Awake has stored the animator.
		animator = GetComponent<Animator>();

		canvas.enabled = true;
		footer.SetActive(true);

		eventSystem.enabled = true;
		Time.timeScale = 0f;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(true); }

		// All three menus are hidden first, so only the chosen one is active.
		pauseMenu.gameObject.SetActive(false);
		collectionMenu.gameObject.SetActive(false);
		debugMenu.gameObject.SetActive(false);

		if (directToStashMenu) { currentMenu = collectionMenu; }
		else { currentMenu = pauseMenu; }

		currentMenu.gameObject.SetActive(true);
		currentMenu.animator.Play("Up");
		titleComponent.localizedStringObject = currentMenu.title;
		titleComponent.languageChangeHandler();

		animator.Play("Enter");
		inOptionsMenus = false;

		cachedInputLayout = ControllerManager.currentInputLayout;

		// With noclip on, a cached DEFAULT layout is swapped for MENU.
		if (WidgetSatchelDebug.noclip && cachedInputLayout == WidgetSatchelInputLayout.Joystick.DEFAULT)
		{
			cachedInputLayout = WidgetSatchelInputLayout.Joystick.MENU;
		}

		// Input stays off until enterComplete calls setInputLayout() after the selection is set.
		ControllerManager.setInputLayout(false);

		if(!directToStashMenu)
		{
			mischiefScoreDisplay.setPauseVisibleState(true);
		}
	}

	void enterComplete()
	{
		eventSystem.SetSelectedGameObject(currentMenu.firstSelectedObject);
		ControllerManager.setInputLayout();
	}

	public void unpause()
	{
		mischiefScoreDisplay.setPauseVisibleState(false);
		eventSystem.SetSelectedGameObject(null);
		// HUD and footer are restored only when leaving from the options menus, where
		// optionsButtonHandler may have hidden them.
		if(inOptionsMenus)
		{
			hud.showHUD();
			footer.SetActive(false);
		}
		animator.Play("Exit");
	}

	void exitComplete()
	{
		currentMenu.gameObject.SetActive(false);
		canvas.enabled = false;
		eventSystem.enabled = false;
		// Time resumes at GameManager.defaultTimeScale rather than a fixed 1.
		Time.timeScale = GameManager.defaultTimeScale;
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		if (WidgetSatchelDebug.noclip) { ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.DEFAULT); }
		else { ControllerManager.setInputLayout(cachedInputLayout); }
	}

	/* === Menu === */

	public override void changeMenu(MenuController _nextMenu, bool instantChange = false)
	{
		base.changeMenu(_nextMenu, instantChange);

		// An instant change sets the title at once. Otherwise the title waits for
		// swapFooterObjects, and the footer swap animation is skipped inside the options menus.
		if(instantChange)
		{
			titleComponent.localizedStringObject = _nextMenu.title;
			titleComponent.languageChangeHandler();
		}
		else
		{
			if (!inOptionsMenus) { animator.Play("Swap Footer"); }
		} 
	}

	public void swapFooterObjects()
	{
		if(nextMenu.title)
		{
			titleComponent.localizedStringObject = nextMenu.title;
			titleComponent.languageChangeHandler();
		}
	}

	public override void backHandler()
	{
		// currentMenu is checked only after the base handler has run.
		base.backHandler();
		if (currentMenu == pauseMenu) { unpause(); }
		else if (currentMenu == optionsMenu)
		{
			mischiefScoreDisplay.setPauseVisibleState(true);
			inOptionsMenus = false;
			animator.Play("Show Footer");
			if (hud.launchAtStart) { hud.showHUD(); }
		}
		else if (currentMenu == collectionMenu)
		{
			mischiefScoreDisplay.setPauseVisibleState(true);
		}
	}

	/* === Button Handlers === */

	public void resumeButtonHandler()
	{
		unpause();
	}

	public void restartCheckpointButtonHandler()
	{
		// The scene is read before reloadCheckpointGameData, because that call replaces
		// currentGameData.
		WidgetSatchelScene tempScene = GameManager.currentGameData.currentScene;
		reloadCheckpointGameData();
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		transitionScreen.transitionToScene(tempScene);
	}

	public void viewCollectionButtonHandler()
	{
		mischiefScoreDisplay.setPauseVisibleState(false);
		changeMenu(collectionMenu);
	}

	public void optionsButtonHandler()
	{
		mischiefScoreDisplay.setPauseVisibleState(false);
		changeMenu(optionsMenu);
		animator.Play("Hide Footer");
		if (hud.launchAtStart) { hud.hideHUD(); }
		inOptionsMenus = true;
	}

	public void mainMenuButtonHandler()
	{
		reloadCheckpointGameData();
		if (MusicController.onPauseMusic != null) { MusicController.onPauseMusic(false); }
		transitionScreen.transitionToScene(WidgetSatchelScene.titleScreen);
	}

	/* === GameData Refresh === */

	public void reloadCheckpointGameData()
	{
		// The reload counter is carried across the reload and raised by one. For example, 3 before
		// gives 4 after.
		int checkpointReloadsBefore = GameManager.currentGameData.checkpointReloads;
		SaveOperations.setCurrentGameData(SaveOperations.getGameData(GameManager.currentGameData.gameDataSlot, GameDataSnapshot._current));
		GameManager.currentGameData.checkpointReloads = checkpointReloadsBefore + 1;
	}
}
