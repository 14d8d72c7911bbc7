/*
 * Maps gamepad buttons to glyph sprites through a serializable dictionary. Each gamepad asset
 * stores this dictionary together with its GUID and gamepad type.
 */
using UnityEngine;
using com.spacepuppy.Collections;

[System.Serializable]
public class GamepadGlyphs : SerializableDictionaryBase<GamepadButton, Sprite> { }

[CreateAssetMenuAttribute(fileName = "Gamepad", menuName = "Widget Satchel/Gamepad")]
public class GamepadObject : ScriptableObject
{
    public string GUID;
    public GamepadType gamepadType;
    public GamepadGlyphs glyphs;
}
