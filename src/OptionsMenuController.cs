/*
 * Drives the options screens: it wires five submenus to the shared menu screen controller, and
 * keeps sliders, checkboxes and value labels in step with the current game settings. Start pushes
 * the stored settings into the controls while saveOptionsOnChange is false. A timer later sets it
 * true, and from then on the Set methods stop writing slider values, because the slider already
 * holds the user's value. Each Handler method passes the flag to GameOptionsOperations and then
 * calls its Set method to refresh the label. A separate path picks which controller diagram to
 * show from the first connected gamepad, switching to the keyboard diagram when the keyboard is
 * used.
 */
using BrariZo;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OptionsMenuController : MonoBehaviour, IWidgetSatchelPreprocessable
{
	public MenuScreenController menuScreenController;
	/// <summary>
	/// False from load until the timer started in Start fires. While false, the Set methods write
	/// values back to their sliders, and every GameOptionsOperations call receives false.
	/// </summary>
	bool saveOptionsOnChange;

	public MenuController optionsMenu;
	public MenuController optionsSoundMenu;
	public MenuController optionsVisionMenu;
	public MenuController optionsControlsMenu;
	public MenuController optionsLanguageMenu;

	/// <summary>
	/// Filled by preprocessHandler with the union of all four platform lists, so each listed button
	/// appears once even if several platforms share it.
	/// </summary>
	[HideInInspector]
	public List<GameObject> uniqueButtons;
	[Header("Per-platform disabled buttons")]
	public List<GameObject> uniqueButtonsStandalone = new List<GameObject>();
	public List<GameObject> uniqueButtonsSwitch = new List<GameObject>();
	public List<GameObject> uniqueButtonsXboxOne = new List<GameObject>();
	public List<GameObject> uniqueButtonsPS4 = new List<GameObject>();

	[Space(20)]
	public LocalizedStringObject volumeFull;
	public LocalizedStringObject volumeMute;
	public MenuSliderController volumeMaster;
	public MenuSliderController volumeMusic;
	public MenuSliderController volumeSFX;
	public LocalizedStringObject channelsMono;
	public LocalizedStringObject channelsStereo;
	public MenuSliderController channels;

	public TextMeshProUGUI resolutionValueText;
	public MenuSliderController resolution;
	public MenuCheckboxController fullscreen;

	public LocalizedStringObject highQualityString;
	public LocalizedStringObject mediumQualityString;
	public LocalizedStringObject lowQualityString;
	public MenuSliderController quality;

	public LocalizedStringObject horizontalString;
	public LocalizedStringObject verticalString;
	public MenuSliderController singleJoyConOrientation;
	public MenuCheckboxController useMotionControls;
	public MenuCheckboxController useRumble;
	public MenuCheckboxController useMouseButtons;

	[Header("Gamepad Key")]
	public GameObject gamepadKeyPS4;
	public GameObject gamepadKeyXboxOne;
	public GameObject gamepadKeyStadia;
	public GameObject gamepadKeySwitchProController;
	public GameObject gamepadKeySwitchHandheld;
	public GameObject gamepadKeySwitchJoyConDual;
	public GameObject gamepadKeySwitchJoyConL;
	public GameObject gamepadKeySwitchJoyConR;
	public GameObject gamepadKeySwitchVerticalJoyConL;
	public GameObject gamepadKeySwitchVerticalJoyConR;
	public GameObject gamepadKeySwitchNES;
	public GameObject gamepadKeySwitchSNES;
	public GameObject gamepadKeySwitchHandheldNES;
	public GameObject gamepadKeyKeyboard;
	public GameObject gamepadKeyMouse;
	/// <summary>
	/// Backing field for gamepadKey; it holds the key object most recently chosen, even while the
	/// keyboard key is the one on screen.
	/// </summary>
	GameObject _gamepadKey;

	/* === Widget Satchel event-based handlers === */

	public void preprocessHandler()
	{
		// Starting from an empty list makes the union below hold only the platform lists' buttons,
		// with duplicates dropped.
		uniqueButtons = new List<GameObject>();

		uniqueButtons = (
			uniqueButtons.Union(uniqueButtonsStandalone)
				.Union(uniqueButtonsSwitch)
				.Union(uniqueButtonsXboxOne)
				.Union(uniqueButtonsPS4)).ToList();

		// Every platform-specific button is hidden first, so only the matching platform's list is
		// turned back on below.
		foreach (GameObject button in uniqueButtons)
		{
			button.SetActive(false);
		}

		// A button listed under two platforms ends up active if either one matches. A platform
		// name that matches none of the four leaves all of them hidden.
		if (WidgetSatchelPlatform.name == "Standalone")
		{
			foreach (GameObject button in uniqueButtonsStandalone)
			{
				button.SetActive(true);
			}
		}
		else if (WidgetSatchelPlatform.name == "Switch")
		{
			foreach (GameObject button in uniqueButtonsSwitch)
			{
				button.SetActive(true);
			}
		}
		else if (WidgetSatchelPlatform.name == "Xbox One")
		{
			foreach (GameObject button in uniqueButtonsXboxOne)
			{
				button.SetActive(true);
			}
		}
		else if (WidgetSatchelPlatform.name == "PS4")
		{
			foreach (GameObject button in uniqueButtonsPS4)
			{
				button.SetActive(true);
			}
		}
	}

	/* === Menu event handlers === */

	void Awake()
	{
		// All five submenus report enable and disable to the same menu screen handlers, so
		// changeMenu can move between them uniformly.
		optionsMenu.onMenuDisabled += menuScreenController.menuDisabledHandler;
		optionsMenu.onMenuEnabled += menuScreenController.menuEnabledHandler;
		optionsSoundMenu.onMenuDisabled += menuScreenController.menuDisabledHandler;
		optionsSoundMenu.onMenuEnabled += menuScreenController.menuEnabledHandler;
		optionsVisionMenu.onMenuDisabled += menuScreenController.menuDisabledHandler;
		optionsVisionMenu.onMenuEnabled += menuScreenController.menuEnabledHandler;
		optionsControlsMenu.onMenuDisabled += menuScreenController.menuDisabledHandler;
		optionsControlsMenu.onMenuEnabled += menuScreenController.menuEnabledHandler;
		optionsLanguageMenu.onMenuDisabled += menuScreenController.menuDisabledHandler;
		optionsLanguageMenu.onMenuEnabled += menuScreenController.menuEnabledHandler;

		// Every submenu starts inactive and is shown only through changeMenu. This is why
		// languageControlSet has to search inactive children.
		optionsMenu.gameObject.SetActive(false);
		optionsSoundMenu.gameObject.SetActive(false);
		optionsVisionMenu.gameObject.SetActive(false);
		optionsControlsMenu.gameObject.SetActive(false);
		optionsLanguageMenu.gameObject.SetActive(false);
	}

	void Start()
	{
		// saveOptionsOnChange is still false here, so each Set call also moves its slider to the
		// stored value.
		volumeMasterSet(GameManager.currentGameSettings.volumeMaster);
		volumeMusicSet(GameManager.currentGameSettings.volumeMusic);
		volumeSFXSet(GameManager.currentGameSettings.volumeSFX);
		channelsSet((int)GameManager.currentGameSettings.channels);
		setResolutionValueText(GameManager.currentGameSettings.resolution);
		fullscreen.checkbox.isOn = GameManager.currentGameSettings.fullscreen;
		qualitySet(GameManager.currentGameSettings.qualityLevel);
		singleJoyConOrientationSet(GameManager.currentGameSettings.singleJoyConOrientation);
		useMotionControls.checkbox.isOn = GameManager.currentGameSettings.useMotionControls;
		useRumble.checkbox.isOn = GameManager.currentGameSettings.useRumble;
		useMouseButtons.checkbox.isOn = GameManager.currentGameSettings.useMouseButtons;
		gamepadKeyMouse.SetActive(GameManager.currentGameSettings.useMouseButtons);
		languageControlSet(GameManager.currentGameSettings.langauge);

		// Until this timer fires, handlers triggered by the initial control values pass false
		// through to GameOptionsOperations.
		Timer saveOptionsOnChangeTrueTimer = new Timer(750f, () => { saveOptionsOnChange = true; });
		saveOptionsOnChangeTrueTimer.start(true);

		// These static events outlive this object, so OnDestroy removes the same two
		// subscriptions.
		ControllerManager.onControllerChanged += matchGamepad;
		ControllerManager.onKeyboardUsed += showKeyboardKey;

		// Picks a key once at startup, without waiting for a controller change event.
		matchGamepad();
	}

	void OnDestroy()
	{
		ControllerManager.onControllerChanged -= matchGamepad;
		ControllerManager.onKeyboardUsed -= showKeyboardKey;
	}

	/* === Button handlers === */

	public void optionsSoundButtonHandler()
	{
		menuScreenController.changeMenu(optionsSoundMenu);
	}

	public void optionsVisionButtonHandler()
	{
		menuScreenController.changeMenu(optionsVisionMenu);
	}

	public void optionsControlsButtonHandler()
	{
		menuScreenController.changeMenu(optionsControlsMenu);
	}

	public void optionsLanguageButtonHandler()
	{
		menuScreenController.changeMenu(optionsLanguageMenu);
	}

	/* === Slider handlers === */

	public void volumeMasterHandler(float value)
	{
		GameOptionsOperations.changeVolumeMaster((int)value, saveOptionsOnChange);
		volumeMasterSet(value);
	}

	public void volumeMasterSet(float value)
	{
		// After startup the slider already holds the value the user picked, so it is written only
		// during the initial load.
		if (!saveOptionsOnChange) volumeMaster.slider.value = value;

		volumeMaster.valueText.gameObject.SetActive(true);

		// Only the two ends of the range get a label: 0 shows the mute string and 6 the full
		// string. Any value between, such as 3, hides the label.
		if (value == 0f) { volumeMaster.valueText.localizedStringObject = volumeMute; }
		else if (value == 6f) { volumeMaster.valueText.localizedStringObject = volumeFull; }
		else { volumeMaster.valueText.gameObject.SetActive(false); }

		// Called after the string object is assigned so the label shows the new choice.
		volumeMaster.valueText.languageChangeHandler();

		// A master volume of 0 locks the music and SFX sliders. Any nonzero value unlocks them
		// again.
		if (value == 0f)
		{
			volumeMusic.slider.interactable = false;
			volumeSFX.slider.interactable = false;
		}
		else
		{
			volumeMusic.slider.interactable = true;
			volumeSFX.slider.interactable = true;
		}
	}

	public void volumeMusicHandler(float value)
	{
		GameOptionsOperations.changeVolumeMusic((int)value, saveOptionsOnChange);
		volumeMusicSet(value);
	}

	public void volumeMusicSet(float value)
	{
		if (!saveOptionsOnChange) volumeMusic.slider.value = value;

		volumeMusic.valueText.gameObject.SetActive(true);

		// Same end-of-range labelling as the master slider: 0 is mute, 6 is full, anything else
		// hides the label.
		if (value == 0f) { volumeMusic.valueText.localizedStringObject = volumeMute; }
		else if (value == 6f) { volumeMusic.valueText.localizedStringObject = volumeFull; }
		else { volumeMusic.valueText.gameObject.SetActive(false); }

		volumeMusic.valueText.languageChangeHandler();
	}

	public void volumeSFXHandler(float value)
	{
		GameOptionsOperations.changeVolumeSFX((int)value, saveOptionsOnChange);
		volumeSFXSet(value);
	}

	public void volumeSFXSet(float value)
	{
		if (!saveOptionsOnChange) volumeSFX.slider.value = value;

		volumeSFX.valueText.gameObject.SetActive(true);

		// Same labelling as the other volume sliders, with no effect on other controls.
		if (value == 0f) { volumeSFX.valueText.localizedStringObject = volumeMute; }
		else if (value == 6f) { volumeSFX.valueText.localizedStringObject = volumeFull; }
		else { volumeSFX.valueText.gameObject.SetActive(false); }

		volumeSFX.valueText.languageChangeHandler();
	}

	public void channelsHandler(float value)
	{
		// The slider's float is cast straight to AudioSpeakerMode, so slider positions must line
		// up with that enum's values.
		GameOptionsOperations.changeChannels((AudioSpeakerMode)value, saveOptionsOnChange);
		channelsSet(value);
	}

	public void channelsSet(float value)
	{
		if (!saveOptionsOnChange) channels.slider.value = value;

		// Only Mono and Stereo get labels. Any other value logs a warning and leaves the previous
		// string object in place before the refresh below.
		if (value == (float)AudioSpeakerMode.Mono) { channels.valueText.localizedStringObject = channelsMono; }
		else if (value == (float)AudioSpeakerMode.Stereo) { channels.valueText.localizedStringObject = channelsStereo; }
		else { Debug.LogWarning("Channel count incorrect: " + value); }

		channels.valueText.languageChangeHandler();
	}

	public void resolutionHandler(float value)
	{
		// The label is updated before the change is tried, so it briefly shows a resolution that
		// may be rejected.
		setResolutionValueText(value);

		// If changeResolution reports failure, input is switched off, the slider plays its Fail
		// animation, and after a 500 timer the slider steps down one notch and input returns. For
		// example, a failed 5 moves the slider to 4.
		if (!GameOptionsOperations.changeResolution((int)value, saveOptionsOnChange))
		{
			ControllerManager.setInputLayout(false);
			resolution.GetComponent<Animator>().SetTrigger("Fail");
			Timer resolutionRetryTimer = new Timer(500f, () =>
			{
				resolution.slider.value = value - 1f;
				ControllerManager.setInputLayout();
			});
			resolutionRetryTimer.start(true);
		}
	}

	public void setResolutionValueText(float value)
	{
		if (!saveOptionsOnChange) resolution.slider.value = value;

		// Slider positions 0 to 6 map to fixed resolution labels. Any other value leaves the
		// previous text unchanged.
		if (value == 0) { resolutionValueText.text = "SD: 853 x 480"; }
		else if (value == 1) { resolutionValueText.text = "qHD: 960 x 540"; }
		else if (value == 2) { resolutionValueText.text = "HD: 1280 x 720"; }
		else if (value == 3) { resolutionValueText.text = "WXGA: 1600 x 900"; }
		else if (value == 4) { resolutionValueText.text = "FHD: 1920 x 1080"; }
		else if (value == 5) { resolutionValueText.text = "WQHD: 2560 x 1440"; }
		else if (value == 6) { resolutionValueText.text = "UHD: 3840 x 2160"; }
	}

	public void fullscreenHandler(bool value)
	{
		GameOptionsOperations.changeFullscreen(value, saveOptionsOnChange);
	}

	public void qualityHandler(float value)
	{
		if (!saveOptionsOnChange) quality.slider.value = value;
		GameOptionsOperations.changeQuality((int)value, saveOptionsOnChange);
		qualitySet(value);
	}

	public void qualitySet(float value)
	{
		if (!saveOptionsOnChange) quality.slider.value = value;

		// Positions 0, 1 and 2 map to low, medium and high. Other values keep the previous string
		// object.
		if (value == 0) { quality.valueText.localizedStringObject = lowQualityString; }
		else if (value == 1) { quality.valueText.localizedStringObject = mediumQualityString; }
		else if (value == 2) { quality.valueText.localizedStringObject = highQualityString; }

		quality.valueText.languageChangeHandler();
	}

	public void changeControllersHandler(bool keepConnections = false)
	{
		// After the controller applet call, matchGamepad is run again on a short timer so the key
		// picture reflects the newly connected controllers.
		ControllerManager.showSwitchControllerApplet(keepConnections);
		Timer applyChangesTimer = new Timer(50f, matchGamepad);
		applyChangesTimer.start(true);
	}

	public void singleJoyConOrientationHandler(float value)
	{
		GameOptionsOperations.changeSingleJoyConOrientation((int)value, saveOptionsOnChange);
		singleJoyConOrientationSet(value);
	}

	public void singleJoyConOrientationSet(float value)
	{
		if (!saveOptionsOnChange) singleJoyConOrientation.slider.value = value;

		// 0 shows the vertical string and 1 the horizontal string.
		if (value == 0f) { singleJoyConOrientation.valueText.localizedStringObject = verticalString; }
		else if (value == 1) { singleJoyConOrientation.valueText.localizedStringObject = horizontalString; }

		singleJoyConOrientation.valueText.languageChangeHandler();

		// matchGamepad is rerun because its Joy-Con branches choose between vertical and sideways
		// keys from the current input category.
		Timer applyChangesTimer = new Timer(50f, matchGamepad);
		applyChangesTimer.start(true);
	}

	public void useMotionControlsHandler(bool value)
	{
		GameOptionsOperations.changeUseMotionControls(value, saveOptionsOnChange);
	}

	public void useRumbleHandler(bool value)
	{
		GameOptionsOperations.changeUseRumble(value, saveOptionsOnChange);
	}

	public void useMouseButtonsHandler(bool value)
	{
		// The mouse key is shown or hidden directly with this setting. The gamepadKey setter never
		// touches it.
		gamepadKeyMouse.SetActive(value);
		GameOptionsOperations.changeUseMouseButtons(value, saveOptionsOnChange);
	}

	public void languageControlSet(LanguageOption languageOption)
	{
		// The true argument includes inactive children, since the language menu is deactivated in
		// Awake. Every button whose option matches is switched on, and none is changed if nothing
		// matches.
		foreach (MenuButtonLanguageValue languageButton in optionsLanguageMenu.transform.GetComponentsInChildren<MenuButtonLanguageValue>(true))
		{
			if (languageButton.languageOption == languageOption)
			{
				languageButton.gameObject.GetComponent<Toggle>().isOn = true;
			}
		}
	}

	/* === Hardware Matching === */

	public void matchGamepad()
	{
		// Only the first entry of gamepadTypeGuids and inputCategories is consulted, and the type
		// GUID is compared as a string against the GamepadGuid constants.
		Guid gamepadType = ControllerManager.gamepadTypeGuids[0];

		// PS4
		if (gamepadType.ToString() == GamepadGuid.DUALSHOCK4)
		{
			gamepadKey = gamepadKeyPS4;
		}

		// Xbox One
		else if (gamepadType.ToString() == GamepadGuid.XBOX_ONE_CONTROLLER)
		{
			gamepadKey = gamepadKeyXboxOne;
		}

		// Stadia
		else if (gamepadType.ToString() == GamepadGuid.STADIA_CONTROLLER)
		{
			gamepadKey = gamepadKeyStadia;
		}

		// Nintendo Switch Joy-Con Pair
		else if (gamepadType.ToString() == GamepadGuid.SWTICH_JOYCON_DUAL)
		{
			gamepadKey = gamepadKeySwitchJoyConDual;
		}
		// Nintendo Switch Joy-Con L
		else if (gamepadType.ToString() == GamepadGuid.SWTICH_JOYCON_L)
		{
			// A lone Joy-Con gets either a vertical or a sideways key, depending on the first
			// input category.
			if (ControllerManager.inputCategories[0] == WidgetSatchelInputCategory.VERTICAL)
			{
				gamepadKey = gamepadKeySwitchVerticalJoyConL;
			}
			else
			{
				gamepadKey = gamepadKeySwitchJoyConL;
			}
		}

		// Nintendo Switch Joy-Con R
		else if (gamepadType.ToString() == GamepadGuid.SWTICH_JOYCON_R)
		{
			if (ControllerManager.inputCategories[0] == WidgetSatchelInputCategory.VERTICAL)
			{
				gamepadKey = gamepadKeySwitchVerticalJoyConR;
			}
			else
			{
				gamepadKey = gamepadKeySwitchJoyConR;
			}
		}

		// Nintendo Switch Handheld
		else if (gamepadType.ToString() == GamepadGuid.SWTICH_HANDHELD)
		{
			// Handheld mode has an NES variant. The Pro Controller below also has an SNES variant,
			// and each falls back to its plain key.
			if (ControllerManager.inputCategories[0] == WidgetSatchelInputCategory.NES)
			{
				gamepadKey = gamepadKeySwitchHandheldNES;
			}
			else
			{
				gamepadKey = gamepadKeySwitchHandheld;
			}
		}

		// Nintendo Switch Pro Controller
		else if (gamepadType.ToString() == GamepadGuid.SWTICH_PRO_CONTROLLER)
		{
			if (ControllerManager.inputCategories[0] == WidgetSatchelInputCategory.NES)
			{
				gamepadKey = gamepadKeySwitchNES;
			}
			else if (ControllerManager.inputCategories[0] == WidgetSatchelInputCategory.SNES)
			{
				gamepadKey = gamepadKeySwitchSNES;
			}
			else
			{
				gamepadKey = gamepadKeySwitchProController;
			}
		}
		// Everything else
		else
		{
			// Any unrecognised controller is shown the Xbox One key.
			gamepadKey = gamepadKeyXboxOne;
		}
	}

	public GameObject gamepadKey
	{
		get { return _gamepadKey; }
		// Hides every key object, then shows the chosen one. That includes the keyboard key, which
		// is therefore replaced whenever a gamepad key is chosen. The optional keys are skipped
		// when unassigned, through Unity's object-to-bool check.
		set {
			_gamepadKey = value;
			if (gamepadKeyPS4) { gamepadKeyPS4.SetActive(false); }
			if (gamepadKeyXboxOne) { gamepadKeyXboxOne.SetActive(false); }
			if (gamepadKeyStadia) { gamepadKeyStadia.SetActive(false); }
			if (gamepadKeySwitchProController) { gamepadKeySwitchProController.SetActive(false); }
			if (gamepadKeySwitchHandheld) { gamepadKeySwitchHandheld.SetActive(false); }
			if (gamepadKeySwitchJoyConDual) { gamepadKeySwitchJoyConDual.SetActive(false); }
			if (gamepadKeySwitchJoyConL) { gamepadKeySwitchJoyConL.SetActive(false); }
			if (gamepadKeySwitchJoyConR) { gamepadKeySwitchJoyConR.SetActive(false); }
			if (gamepadKeySwitchVerticalJoyConL) { gamepadKeySwitchVerticalJoyConL.SetActive(false); }
			if (gamepadKeySwitchVerticalJoyConR) { gamepadKeySwitchVerticalJoyConR.SetActive(false); }
			if (gamepadKeySwitchNES) { gamepadKeySwitchNES.SetActive(false); }
			if (gamepadKeySwitchSNES) { gamepadKeySwitchSNES.SetActive(false); }
			if (gamepadKeySwitchHandheldNES) { gamepadKeySwitchHandheldNES.SetActive(false); }
			gamepadKeyKeyboard.SetActive(false);
			value.SetActive(true);
		}
	}

	public void showKeyboardKey()
	{
		// Hides the current gamepad key and shows the keyboard key. The next matchGamepad call, on
		// a controller change, swaps them back.
		gamepadKey.SetActive(false);
		gamepadKeyKeyboard.SetActive(true);
	}
}
