using UnityEngine;

/// <summary>
/// End screen: Cancel opens the quit confirmation, and Confirm goes to stats when game data exists.
/// </summary>
public class EndScreenController : MonoBehaviour
{
    bool acceptingInput;
    public TransitionController transitionController;
    public GameObject statsPrompt;
    public GameObject youSureModal;


    void Start()
    {
        if (GameManager.currentGameData == null)
        {
            statsPrompt.SetActive(false);
        }

        Time.timeScale = 1;

        // The delay is longer here than the 1 second used by the credits.
        Invoke("acceptInput", 3f); //don't allow input for the first few seconds so we don't get a false "a" input
    }


    void acceptInput()
    {
        acceptingInput = true;
        // The transition into this scene switched input off; the menu layout brings it back.
        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.MENU);
    }


    void Update()
    {
        if (acceptingInput)
        {
            if (ControllerManager.getButtonDown(WidgetSatchelAction.BACK))
            {
                youSureModal.SetActive(true);
                // Input stays off after the modal opens; this class never turns it back on, so the
                // modal's own buttons must handle the choice.
                acceptingInput = false;
            }
            else if (statsPrompt.activeSelf && ControllerManager.getButtonDown(WidgetSatchelAction.CONFIRM))
            {
                gotoStatsScreen();
            }
        }
    }

    public void returnToMainMenu()
    {
        transitionController.transitionToScene(WidgetSatchelScene.titleScreen, false, true);
    }

    public void gotoStatsScreen()
    {
        transitionController.transitionToScene(WidgetSatchelScene.statsScreen, false, true);
    }
}
