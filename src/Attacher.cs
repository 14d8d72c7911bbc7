/*
 * On Start, reparents child under parent when both are assigned. The child keeps its world
 * position.
 */
using UnityEngine;

public class Attacher : MonoBehaviour
{
    public GameObject parent;
    public GameObject child;

    void Start()
    {
        if(parent != null && child != null) {
            child.transform.parent = parent.transform;
        }
    }
}
