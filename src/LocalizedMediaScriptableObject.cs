/*
 * Adds a single sprite field to the localized asset base class.
 */
using UnityEngine;

public class LocalizedMediaScriptableObject : LocalizedScriptableObject
{
    public Sprite sprite;
}
