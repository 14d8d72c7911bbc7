/*
 * Loads, applies and saves the player's options as pretty-printed JSON in options.json under
 * Application.persistentDataPath, holding them in GameManager.currentGameSettings. readFromDisk
 * fills the settings, or creates and writes defaults, and then applySettings pushes every value to
 * the engine through the change methods with writing turned off. Each change method updates the
 * setting, applies its engine side effect and by default rewrites the whole file.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;           

public class GameOptionsOperations
{
	/// <summary>
	/// Raised after any of the three volume changes so listeners can re-read the levels; it carries
	/// no value.
	/// </summary>
	public static WidgetSatchelEvent onVolumeChange;

	public static void readFromDisk()
	{
		string path = Application.persistentDataPath + "/options.json";
		if (File.Exists(path))
        {
			// A file that exists but isn't valid JSON makes JsonUtility throw, and readFromDisk
			// stops before applying anything.
			GameManager.currentGameSettings = JsonUtility.FromJson<GameOptions>(File.ReadAllText(path));
		}
		else
		{
			GameManager.currentGameSettings = new GameOptions();
			// Writing the defaults at once means later reads find a file.
			writeToDisk();
		}
		applySettings();
	}

	public static bool writeToDisk()
	{
		string path = Application.persistentDataPath + "/options.json";
		string data = JsonUtility.ToJson(GameManager.currentGameSettings, true);
		File.WriteAllText(path, data);
		// Always returns true; an I/O failure surfaces as an exception from File.WriteAllText
		// instead.
		return true;
	}

	public static void applySettings()
	{
		// Passing false keeps a freshly loaded file from being rewritten by each of the twelve
		// calls below.
		changeVolumeMaster(GameManager.currentGameSettings.volumeMaster, writeToDiskImmediately: false);
		changeVolumeMusic(GameManager.currentGameSettings.volumeMusic, writeToDiskImmediately: false);
        
		changeVolumeSFX(GameManager.currentGameSettings.volumeSFX, writeToDiskImmediately: false);
		changeChannels(GameManager.currentGameSettings.channels, writeToDiskImmediately: false);
		changeFullscreen(GameManager.currentGameSettings.fullscreen, writeToDiskImmediately: false);
        changeResolution(GameManager.currentGameSettings.resolution, writeToDiskImmediately: false);
        changeQuality(GameManager.currentGameSettings.qualityLevel, writeToDiskImmediately: false);
        // With writing off, this only stores the orientation and does not call ControllerManager.
        changeSingleJoyConOrientation(GameManager.currentGameSettings.singleJoyConOrientation, writeToDiskImmediately: false);
        changeUseMouseButtons(GameManager.currentGameSettings.useMouseButtons, writeToDiskImmediately: false);
		changeUseMotionControls(GameManager.currentGameSettings.useMotionControls, writeToDiskImmediately: false);
        changeUseRumble(GameManager.currentGameSettings.useRumble, writeToDiskImmediately: false);
        changeLanguage(GameManager.currentGameSettings.langauge, writeToDiskImmediately: false);
    }

	public static void changeVolumeMaster(int value, bool writeToDiskImmediately = true)
	{
		// Written through volumeMasterSetter, while applySettings reads volumeMaster back.
		GameManager.currentGameSettings.volumeMasterSetter = value;
		if (GameOptionsOperations.onVolumeChange != null) { GameOptionsOperations.onVolumeChange(); }
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
	}

	public static void changeVolumeMusic(int value, bool writeToDiskImmediately = true)
	{
		GameManager.currentGameSettings.volumeMusicSetter = value;
		if (GameOptionsOperations.onVolumeChange != null) { GameOptionsOperations.onVolumeChange(); }
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
	}

	public static void changeVolumeSFX(int value, bool writeToDiskImmediately = true)
	{
		GameManager.currentGameSettings.volumeSFXSetter = value;
		if (GameOptionsOperations.onVolumeChange != null) { GameOptionsOperations.onVolumeChange(); }
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
	}

	public static void changeChannels(AudioSpeakerMode value, bool writeToDiskImmediately = true)
	{
		GameManager.currentGameSettings.channels = value;
		AudioConfiguration audioConfig = AudioSettings.GetConfiguration();
		audioConfig.speakerMode = value;
		// AudioSettings.Reset restarts audio with the changed configuration so the new speaker
		// mode takes effect.
		AudioSettings.Reset(audioConfig);
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
	}

	public static void changeFullscreen(bool value, bool writeToDiskImmediately = true)
	{
		GameManager.currentGameSettings.fullscreen = value;
		Screen.fullScreen = value;
		// The cursor is hidden in fullscreen and shown when windowed.
		Cursor.visible = !value;
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
	}

	public static bool changeResolution(int value, bool writeToDiskImmediately = true)
	{
		// The old index is kept so the setter can be rolled back when the display is too small.
		int previousResolution = GameManager.currentGameSettings.resolution;
		GameManager.currentGameSettings.resolutionSetter = value;
		// resolutionValue is the height for the chosen index; a height above the display's native
		// height is refused, the index reverts and nothing is written.
		if (Display.main.systemHeight < (int)GameManager.currentGameSettings.resolutionValue)
		{
			GameManager.currentGameSettings.resolutionSetter = previousResolution;
			return false;
		}
		// Width assumes 16:9 with integer division before multiplying: 1080 gives 1080/9*16 =
		// 1920, 720 gives 1280, and 1000 gives 111*16 = 1776.
		Screen.SetResolution((int)GameManager.currentGameSettings.resolutionValue / 9 * 16, (int)GameManager.currentGameSettings.resolutionValue, Screen.fullScreenMode);
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
		return true;
	}

	public static void changeQuality(int value, bool writeToDiskImmediately = true)
	{
		GameManager.currentGameSettings.qualityLevel = value;
		// The value is an index into the project's quality levels.
		QualitySettings.SetQualityLevel(value);
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
	}

	public static void changeSingleJoyConOrientation(int value, bool writeToDiskImmediately = true)
	{
		GameManager.currentGameSettings.singleJoyConOrientation = value;
		if (writeToDiskImmediately) { ControllerManager.setSingleJoyConOrientation(value); GameOptionsOperations.writeToDisk(); }
	}

	public static void changeUseMotionControls(bool value, bool writeToDiskImmediately = true)
	{
		GameManager.currentGameSettings.useMotionControls = value;
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
	}

	public static void changeUseRumble(bool value, bool writeToDiskImmediately = true)
	{
		GameManager.currentGameSettings.useRumble = value;
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
	}

	public static void changeUseMouseButtons(bool value, bool writeToDiskImmediately = true)
    {
		GameManager.currentGameSettings.useMouseButtons = value;
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
    }

	public static void changeLanguage(LanguageOption value, bool writeToDiskImmediately = true)
	{
		GameManager.currentGameSettings.langauge = value;
		// Sets the game-wide language as well as the saved option.
		Language.languageOption = value;
		if (writeToDiskImmediately) { GameOptionsOperations.writeToDisk(); }
	}
}
