using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene build step: every IWidgetSatchelPreprocessable in the active scene, inactive ones
/// included, gets its preprocessHandler before the scene's Awake calls run.
/// </summary>
public class WidgetSatchelScenePreprocessor
{
    public static void preprocessScene()
    {
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) {
            foreach (IWidgetSatchelPreprocessable preprocessable in root.GetComponentsInChildren<IWidgetSatchelPreprocessable>(true)) {
                preprocessable.preprocessHandler();
            }
        }
    }
}
