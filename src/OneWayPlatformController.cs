/*
 * Stretches the first two EdgeCollider2D points to run from x 0 to the sprite width, keeping their
 * y values; a width of 3 gives 0 to 3.
 */
using UnityEngine;

public class OneWayPlatformController : MonoBehaviour
{
    void Start ()
    {
        Vector2[] points = GetComponent <EdgeCollider2D> ().points;

        points [0].x = 0;
        points [1].x = GetComponent <SpriteRenderer> ().size.x;

        GetComponent <EdgeCollider2D> ().points = points;
    }
}
