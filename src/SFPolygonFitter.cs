/*
 * Holds inspector fields for a sprite renderer and an Origin, TOP_LEFT by default.
 */
using UnityEngine;

public class SFPolygonFitter : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public Origin origin = Origin.TOP_LEFT;

    void Start()
    {
        
    }
}
