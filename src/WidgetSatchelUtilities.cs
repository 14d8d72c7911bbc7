/*
 * Static helpers used across the game: a shared random generator, asset bundle loading and sprite
 * lookup, list cycling, elapsed-time formatting, animation curve rescaling, filename cleaning,
 * tween shortcuts and a multiplier derived from a GUID. loadAssetBundles fills the static bundle
 * fields once, guarded by assetsLoaded. getSpriteAsset reads from the art bundle that load
 * assigns, so loading has to come first. The quickTween overloads repeat one pattern for float,
 * Vector2, Vector3 and Quaternion values. The class derives from MonoBehaviour, but every member
 * is static.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

using DigitalRuby.Tween;
using BrariZo;

//Random utilities
public class WidgetSatchelUtilities : MonoBehaviour {
    /// <summary>
    /// Shared by randomBool and by the quickTween identifiers.
    /// </summary>
    public static System.Random randomRumber = new System.Random();

    //Asset bundles
    public static bool assetsLoaded = false;
    public static AssetBundle assetBundleArt;
    public static AssetBundle assetBundleAudio;
    public static AssetBundle assetBundleData;
    public static AssetBundle assetBundleLibraryAssets;
    public static AssetBundle assetBundlePrefabs;
    public static AssetBundle assetBundleScreens;
    public static AssetBundle assetBundleScriptableObjects;
    public static AssetBundle assetBundleExtras;
    public static AssetBundle assetBundleCutscenes;
    public static AssetBundle assetBundleLevel0;
    public static AssetBundle assetBundleLevel1;
    public static AssetBundle assetBundleLevel2;
    public static AssetBundle assetBundleLevel3;
    public static AssetBundle assetBundleLevel4;
    public static AssetBundle assetBundleLevel5;
    public static AssetBundle assetBundleLevelShuttlebay;

    public static bool randomBool() {
        // Next(0, 2) returns 0 or 1, and 0 maps to false.
        if (Mathf.Floor(randomRumber.Next(0, 2)) == 0) {
            return false;
        }
        return true;
    }


    public static void loadAssetBundles() {
        if (!assetsLoaded) {
            string platform;
            // Standalone builds use standaloneTarget as the folder name; every other platform uses
            // its own name.
            if (WidgetSatchelPlatform.name == "Standalone") {
                platform = WidgetSatchelPlatform.standaloneTarget;
            } else {
                platform = WidgetSatchelPlatform.name;
            }
            // Each bundle path is streamingAssetsPath/<platform>/<bundle name>; for example the
            // art bundle is read from .../<platform>/art.
            assetBundleArt = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/art");
            assetBundleAudio = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/audio");
            assetBundleData = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/data");
            assetBundlePrefabs = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/prefabs");
            assetBundleScreens = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/screens");
            assetBundleScriptableObjects = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/scriptable objects");
            assetBundleLibraryAssets = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/library assets");
            assetBundleExtras = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/extras");
            assetBundleCutscenes = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/cutscenes");
            assetBundleLevel0 = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/level0");
            assetBundleLevel1 = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/level1");
            assetBundleLevel2 = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/level2");
            assetBundleLevel3 = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/level3");
            assetBundleLevel4 = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/level4");
            assetBundleLevel5 = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/level5");
            assetBundleLevelShuttlebay = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + platform + "/levelshuttlebay");

            // Set only after every load call, so later calls return without reloading.
            assetsLoaded = true;
        }
    }


    /// <summary>
    /// assetBundleArt is assigned only in loadAssetBundles, so this must run after that.
    /// </summary>
    public static Sprite getSpriteAsset(string assetFolder, string assetName, string spriteName = "") {
        // An empty spriteName loads the named asset as one Sprite. Otherwise it loads all sprite
        // sub-assets and returns the first with that name, or null if none has it.
        if (spriteName == "") {
            return assetBundleArt.LoadAsset(assetName, typeof(Sprite)) as Sprite;
        } else {
            Sprite[] sprites = assetBundleArt.LoadAssetWithSubAssets<Sprite>(assetName);
            foreach (Sprite sprite in sprites) {
                if (sprite.name == spriteName) {
                    return sprite;
                }
            }
        }
        return null;
    }


    //This function allows you to cycle through a list, provided you know the current list item
    public static T iterateList<T>(List<T> list, T currentlistItem, int iterateBy = 1) {
        // Wraps once around either end. Example: in a 3-item list, index 2 with iterateBy 1 gives
        // 3, which becomes 0; index 0 with iterateBy -1 gives -1, which becomes 2.
        int itemNumber = list.IndexOf(currentlistItem) + iterateBy;
        if (itemNumber >= list.Count) {
            itemNumber = itemNumber - list.Count;
        } else if (itemNumber < 0) {
            itemNumber = itemNumber + list.Count;
        }
        return list[itemNumber];
    }

    //These functions will take in the time elapsed and decipher hours, minutes, and seconds, and decaseconds from it
    public static string segmentedTimeToString(float hours, float minutes, float seconds, float decaseconds, bool fixedWidth) {
        // The fixed-width form wraps each field in TextMeshPro mspace tags so each digit takes the
        // same width. Hours are unpadded, and minutes and seconds use two digits.
        if (fixedWidth) {
            return string.Format("<mspace=30>{0:0}</mspace><mspace=15>;<mspace=30>{1:00}</mspace><mspace=15>;<mspace=30>{2:00}</mspace><mspace=15>.<mspace=30>{3:0}</mspace>", hours, minutes, seconds, decaseconds);
        } else {
            return string.Format("{0:0};{1:00};{2:00}.{3:0}", hours, minutes, seconds, decaseconds);
        }
    }

    /// <summary>
    /// Example: 3725 seconds gives 1.03, floored to 1.
    /// </summary>
    public static float getHoursFromTime(float timeElapsed) {
        return Mathf.Floor(timeElapsed / 60 / 60);
    }

    public static float getMinutesFromTime(float timeElapsed) {
        // Takes the fractional hour times 60. Example: 3725 seconds gives 0.0347 h × 60 = 2.08,
        // floored to 2.
        float hoursDec = timeElapsed / 60 / 60;
        return Mathf.Floor((hoursDec - Mathf.Floor(hoursDec)) * 60);
    }

    public static float getSecondsFromTime(float timeElapsed) {
        float hoursDec = timeElapsed / 60 / 60;
        // Example: 3725 seconds gives 2.083 minutes; the fraction 0.083 × 60 = 5 seconds.
        float minutesDec = (hoursDec - Mathf.Floor(hoursDec)) * 60;
        return Mathf.Floor((minutesDec - Mathf.Floor(minutesDec)) * 60);
    }

    //This function will take in the time elapsed, convert it to h;m;s.10ds and return it in a string format.
    public static string timeToString(float timeElapsed, bool fixedWidth = true) {
        // Example: 3725.5 seconds gives about 1.0349 h, 2.092 min and 5.5 s. With tenths of 5, the
        // plain format is "1;02;05.5".
        float hoursDec = timeElapsed / 60 / 60;
        float minutesDec = (hoursDec - Mathf.Floor(hoursDec)) * 60;
        float secondsDec = (minutesDec - Mathf.Floor(minutesDec)) * 60;
        // Scales the fraction of a second by 10, so this digit runs 0..9. Example: 0.5 seconds
        // gives 5.
        float decasecondsDec = (timeElapsed - Mathf.Floor(timeElapsed)) * 10f;
        float hours = Mathf.Floor(hoursDec);
        float minutes = Mathf.Floor(minutesDec);
        float seconds = Mathf.Floor(secondsDec);
        float decaseconds = Mathf.Floor(decasecondsDec);
        if (fixedWidth) {
            return string.Format("<mspace=30>{0:0}</mspace><mspace=15>;<mspace=30>{1:00}</mspace><mspace=15>;<mspace=30>{2:00}</mspace><mspace=15>.<mspace=30>{3:0}</mspace>", hours, minutes, seconds, decaseconds);
        } else {
            return string.Format("{0:0};{1:00};{2:00}.{3:0}", hours, minutes, seconds, decaseconds);
        }
    }

    //This function will convert the Weight Enum to an int
    public static int convertSatchelWeightToInt(SatchelWeight satchelWeight) {
        // Returns the enum's underlying integer value.
        return (int)satchelWeight;
    }

    //This function will set the animation curve to a new length
    public static void setAnimationCurveEndTime(AnimationCurve curve, float endTime) {
        Keyframe[] myKeys = curve.keys;
        for (int i = 0; i < myKeys.Length; i++) {
            // Times are multiplied and tangents divided by endTime, so slopes keep their shape.
            // Example: endTime 2 moves a key at 0.5 to 1 and halves a tangent of 1 to 0.5. A curve
            // ending at 1 then ends at endTime.
            myKeys[i].time = myKeys[i].time * endTime;
            myKeys[i].inTangent = myKeys[i].inTangent / endTime;
            myKeys[i].outTangent = myKeys[i].outTangent / endTime;
        }
        // curve.keys is reassigned because the edits were made on the array read from it.
        curve.keys = myKeys;
    }

    //This function will take a string (specifically for levelFilename) and remove any disallowed characters from saving
    public static string validFilename(string input) {
        // Removes runs of \ / " * ? < > | and turns each run of newlines into one space. Example:
        // "a/b\n\nc" becomes "ab c".
        string output = Regex.Replace(Regex.Replace(input, @"[\\/" + '"' + @"*?<>|]+", ""), @"[\n]+", " ");
        return output;
    }

    // ==================================================================================================
    // Helpers to start a value tween with a callback so you can tween a value during tween running
    // ==================================================================================================

    static public void quickTween(GameObject gameObject, float value, float endingValue, Action<float> setValue, float duration = 1f, Func<float, float> tweenScaleFunction = null, bool forceUpdate = true) {
        // With no easing given, quadratic ease-in-out is used.
        if (tweenScaleFunction == null) {
            tweenScaleFunction = TweenScaleFunctions.QuadraticEaseInOut;
        }

        // Start a float tween with a random identifier
        gameObject.Tween("tween" + randomRumber.Next(10000), value, endingValue, duration, tweenScaleFunction, ((t) => {
            // A destroyed GameObject tests false, so setValue is no longer called once the object
            // is gone.
            if (gameObject) {
                // Each step's value goes back to the caller through setValue.
                setValue(t.CurrentValue);
            }
        }), ((t) => {
            // The completion callback only writes a log line.
            Debug.Log("!!!");
        })).ForceUpdate = forceUpdate;
    }

    /// <summary>
    /// Same pattern as the float overload, for Vector2 values.
    /// </summary>
    static public void quickTween(GameObject gameObject, Vector2 value, Vector2 endingValue, Action<Vector2> setValue, float duration = 1f, Func<float, float> tweenScaleFunction = null, bool forceUpdate = true) {
        if (tweenScaleFunction == null) {
            tweenScaleFunction = TweenScaleFunctions.QuadraticEaseInOut;
        }

        // Start a Vector2 tween with a random identifier
        gameObject.Tween("tween" + randomRumber.Next(10000), value, endingValue, duration, tweenScaleFunction, ((t) => {
            if (gameObject) {
                setValue(t.CurrentValue);
            }
        }), ((t) => {
            Debug.Log("!!!");
        })).ForceUpdate = forceUpdate;
    }

    /// <summary>
    /// Same pattern as the float overload, for Vector3 values.
    /// </summary>
    static public void quickTween(GameObject gameObject, Vector3 value, Vector3 endingValue, Action<Vector3> setValue, float duration = 1f, Func<float, float> tweenScaleFunction = null, bool forceUpdate = true) {
        if (tweenScaleFunction == null) {
            tweenScaleFunction = TweenScaleFunctions.QuadraticEaseInOut;
        }

        // Start a Vector3 tween with a random identifier
        gameObject.Tween("tween" + randomRumber.Next(10000), value, endingValue, duration, tweenScaleFunction, ((t) => {
            if (gameObject) {
                setValue(t.CurrentValue);
            }
        }), ((t) => {
            Debug.Log("!!!");
        })).ForceUpdate = forceUpdate;
    }

    /// <summary>
    /// Same pattern as the float overload, for Quaternion values.
    /// </summary>
    static public void quickTween(GameObject gameObject, Quaternion value, Quaternion endingValue, Action<Quaternion> setValue, float duration = 1f, Func<float, float> tweenScaleFunction = null, bool forceUpdate = true) {
        if (tweenScaleFunction == null) {
            tweenScaleFunction = TweenScaleFunctions.QuadraticEaseInOut;
        }

        // Start a Quaternion tween with a random identifier
        gameObject.Tween("tween" + randomRumber.Next(10000), value, endingValue, duration, tweenScaleFunction, ((t) => {
            if (gameObject) {
                setValue(t.CurrentValue);
            }
        }), ((t) => {
            Debug.Log("!!!");
        })).ForceUpdate = forceUpdate;
    }

    //These functions are to help "cipher" the mischievement data.
    //  Since it's just a bool, you could easily guess what data needs to be read to get all mischiences.
    //  However, to access this information, you need to know the user's guid
    public static int mischiefMultiplier(Guid guid) {
        // Parses the first hex digit of the GUID string (0 to 15) and adds 10, giving 10 to 25.
        // Example: a GUID starting with "a" gives 20.
        return 10 + int.Parse(guid.ToString().Substring(0, 1), System.Globalization.NumberStyles.HexNumber);
    }




}
