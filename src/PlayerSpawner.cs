/*
 * Holds references to the sprocket, canvas, managers and camera objects, a flag for starting
 * without the satchel, and a static next-player ID counter shared by all instances.
 */
using Rewired;
using UnityEngine;
public class PlayerSpawner : MonoBehaviour
{
    public static int nextPlayerID = 0;

    public GameObject sprocketObject;
    public GameObject canvasObject;
    public GameObject managersObject;
    public GameObject cameraObject;
    public bool startWithoutSatchel = false;

    private void Awake()
    {
    }

}
