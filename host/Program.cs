// The start: plays the engine's part for the first scene (splashScreen) and runs the frame loop
// until the title scene is active. Scenes are not written: the host creates the objects that the
// splash scene would hold, as Unity would when it loads that scene.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public static class Program
{
  public static int Main()
  {
    SceneManager.LoadScene(WidgetSatchelScene.splashScreen.ToString());
    EngineLoop.Step();

    // The objects kept across scenes.
    new GameObject("ControllerManager").AddComponent<ControllerManager>();
    new GameObject("SteamIntegration").AddComponent<SteamIntegration>();

    // The splash scene's controller, with the parts the scene wires to it. Unity sets the
    // scene's fields before Awake runs: they are set on an inactive object, then it wakes.
    GameObject splash = new GameObject("SplashScreen");
    splash.SetActive(false);
    SplashScreenController controller = splash.AddComponent<SplashScreenController>();
    controller.animator = splash.AddComponent<Animator>();
    controller.audioSource = splash.AddComponent<AudioSource>();
    controller.audioMixer = new AudioMixer();
    // The scene build step, as Unity's build runs it before the scene wakes.
    EngineLoop.InEditor(splash, WidgetSatchelScenePreprocessor.preprocessScene);
    splash.SetActive(true);

    // The splash plays after 250 ms; the clip then raises its animation event, as Unity would.
    for (int frame = 0; frame < 600 && !controller.audioSource.isPlaying; frame++) {
      EngineLoop.Step();
    }
    EngineLoop.RunSeconds(2f);
    splash.SendMessage("transitionToTitleScreen");

    for (int frame = 0; frame < 600; frame++) {
      EngineLoop.Step();
      if (SceneManager.GetActiveScene().name == WidgetSatchelScene.titleScreen.ToString()) {
        Debug.Log("Active scene: " + SceneManager.GetActiveScene().name);
        return 0;
      }
    }
    Console.Error.WriteLine("The title scene did not load.");
    return 1;
  }
}
