/*
 * Holds pause overlay and transition references; Start and Update do nothing.
 */
using UnityEngine;

public class DemoTheaterRoomManager : MonoBehaviour
{
    public GameObject pauseOverlay;
    public TransitionController transitionController;


    void Start()
    {

    }

    void Update()
    {
          
    }
}
