/*
 * Starts and stops controller vibration through Rewired joysticks looked up by player index in
 * ControllerManager.joysticks. set does nothing when the game settings turn rumble off or when
 * magnitude is zero, while stop runs whatever the setting. RumbleDictionary is a serializable map
 * from RumbleType to a TextAsset, and RumbleObject pairs the same two values.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using System;

using com.spacepuppy.Collections;

public class Rumble
{
    public RumbleDictionary rumbleAtlas;

    public static void set(int player = 0, float magnitude = 0, float duration = 0.1f, RumbleType _rumbleType = RumbleType.DEFAULT, bool haltOtherRumbles = false)
    {
        if (GameManager.currentGameSettings.useRumble)
        {
            Joystick joystick = ControllerManager.joysticks[player];

            if (joystick != null && magnitude != 0)
                joystick.SetVibration(magnitude, magnitude, duration, duration);
        }
    }

    public static void stop(int player = 0)
    {
        Joystick joystick = ControllerManager.joysticks[player];

        if (joystick != null)
            joystick.StopVibration();
    }
}

[System.Serializable]
public class RumbleObject
{
    public RumbleType type;
    public TextAsset file;
}

[System.Serializable]
public class RumbleDictionary : SerializableDictionaryBase<RumbleType, TextAsset> { }
