// Stand-in for the Rope art asset: a plain stand-in; keeps its nodes (local offsets) and settings and draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class Rope : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>();
    public bool HangLastSegment;
}
