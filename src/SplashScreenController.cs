/*
 * Prepares the game at startup. Awake loads the options and the game data and applies the mixer
 * volumes. Start resets the time scale, plays the splash animation and sound after a 250 timer,
 * loads the asset bundles and applies the fullscreen setting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using BrariZo;
using UnityEngine.Audio;


public class SplashScreenController : MonoBehaviour
{
  public Animator animator;
  public AudioSource audioSource;
  public AudioMixer audioMixer;
  public static bool firstRun = true;

  void Awake()
  {
    GameOptionsOperations.readFromDisk();
    SaveOperations.setupGameData();
    // Runs after readFromDisk, so the mixer receives the stored volume settings.
    setVolume();
  }

  void setVolume()
  {
    // The settings already hold decibel values, so they are passed straight to the exposed mixer
    // parameters.
    audioMixer.SetFloat("masterVolume", GameManager.currentGameSettings.volumeMaster_db);
    audioMixer.SetFloat("musicVolume", GameManager.currentGameSettings.volumeMusic_db);
    audioMixer.SetFloat("sfxVolume", GameManager.currentGameSettings.volumeSFX_db);
  }

  void Start()
  {
    Time.timeScale = GameManager.defaultTimeScale;

    new Timer(250, beginSplashScreen).start(true);

    WidgetSatchelUtilities.loadAssetBundles();

    Screen.fullScreen = GameManager.currentGameSettings.fullscreen;
  }

  void beginSplashScreen()
  {
    animator.Play("BrariZo");
    audioSource.Play();
  }

  void transitionToTitleScreen()
  {
    SceneManager.LoadSceneAsync(WidgetSatchelScene.titleScreen.ToString());
  }
}
