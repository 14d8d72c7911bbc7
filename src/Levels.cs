/*
 * Every Levels instance's Start writes fixed display names into all four static instances, so each
 * static field must already be assigned.
 */
using UnityEngine;

public class Levels : MonoBehaviour {

    public static Levels Level1;
    public static Levels Level2;
    public static Levels Level3;
    public static Levels Level4;

    public string levelName;

    void Start() {
        Level1.levelName = "Level 1";
        Level2.levelName = "Level 2";
        Level3.levelName = "Level 3";
        Level4.levelName = "Level 4";
    }
}
