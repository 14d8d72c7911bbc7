// Stand-in for the SFPolygon shadow-caster of the 2D lighting asset: a plain stand-in; keeps its vertices and draws no shadow.
using System;
using UnityEngine;

public class SFPolygon : MonoBehaviour
{
    public Vector2[] verts = new Vector2[4];

    // Reverses the winding order of the vertices.
    public void _FlipInsideOut()
    {
        Array.Reverse(verts);
    }
}
