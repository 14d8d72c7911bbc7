/*
 * Awake rebuilds a static map from each scene to its successor: the title screen maps to the first
 * sceneOrder entry, then each entry to the next, so [A, B, C] yields title→A, A→B, B→C.
 */
using System.Collections.Generic;

using UnityEngine;

public class SceneManifest : MonoBehaviour {

    public SceneManifestObject sceneManifestObject;
    public static Dictionary<WidgetSatchelScene, WidgetSatchelScene> nextScene;

    void Awake() {

        // Build the dictionary
        nextScene = new Dictionary<WidgetSatchelScene, WidgetSatchelScene>();
        nextScene.Add(WidgetSatchelScene.titleScreen, sceneManifestObject.sceneOrder[0]);

        for (int i = 0; i < sceneManifestObject.sceneOrder.Count - 1; i++) {
            nextScene.Add(sceneManifestObject.sceneOrder[i], sceneManifestObject.sceneOrder[i + 1]);
        }
    }
}
