/*
 * An asset that stores an ordered list of scenes.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Scene Manifest", menuName = "Widget Satchel/Scene Manifest")]
public class SceneManifestObject : ScriptableObject
{
    public List<WidgetSatchelScene> sceneOrder;
}
