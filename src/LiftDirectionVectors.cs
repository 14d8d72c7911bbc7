/*
 * Direction vectors for lifts. The diagonals are not normalized (length about 1.414), so a
 * diagonal lift travels liftDistance along each axis.
 */
using UnityEngine;

public class LiftDirectionVectors
{
    public static Vector2 UP = new Vector2(0, 1);
    public static Vector2 UP_RIGHT = new Vector2(1, 1);
    public static Vector2 RIGHT = new Vector2(1, 0);
    public static Vector2 DOWN_RIGHT = new Vector2(1, -1);
    public static Vector2 DOWN = new Vector2(0, -1);
    public static Vector2 DOWN_LEFT = new Vector2(-1, -1);
    public static Vector2 LEFT = new Vector2(-1, 0);
    public static Vector2 UP_LEFT = new Vector2(-1, 1);
}
