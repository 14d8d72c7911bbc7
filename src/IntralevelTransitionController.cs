/*
 * Runs a screen wipe around an in-level elevator exit. transition disables player one's input,
 * shows the canvas and plays WipeOn. screenIsUpHandler makes the elevator exit and triggers
 * WipeOff, and screenIsDownHandler restores the default input layout and hides the canvas.
 * intralevelElevatorController is hidden from the inspector, so it must be assigned before
 * screenIsUpHandler runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class IntralevelTransitionController : MonoBehaviour
{
    [HideInInspector] public bool screenIsUp;
    [HideInInspector] public bool transitioning;

    [HideInInspector] public IntralevelElevatorController intralevelElevatorController;
    public GameObject canvasObject;

    public void transition()
    {
        ControllerManager.setInputLayout(false, WidgetSatchelPlayer.PLAYER1);
        canvasObject.SetActive(true);
        screenAnimateOn();
    }

    public void screenAnimateOn()
    {
        GetComponent<Animator>().Play("WipeOn");
    }

    public void screenIsUpHandler()
    {
        intralevelElevatorController.exitElevator();

        screenAnimateOff();
    }
    
    public void screenAnimateOff()
    {
        transitioning = false;
        GetComponent<Animator>().SetTrigger("WipeOff");
    }

    public void screenIsDownHandler()
    {
        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.DEFAULT, WidgetSatchelPlayer.PLAYER1);
        canvasObject.SetActive(false);
    }
}
