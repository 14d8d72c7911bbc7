/*
 * Scrolls a credits panel upward each frame, with an overlay that moves at a quarter of its
 * offset, and lets the player leave for the title or stats screen through a confirmation modal.
 * Input is ignored for one second after Start. The modal stops scrolling and input until
 * disengageYouSureModal or resetCredits restores them. When the credits reach their end, the
 * position resets and the title-screen modal opens; returnToMainMenu then loads whichever scene
 * was chosen last.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class CreditScrollController : MonoBehaviour
{
    float speed;
    float height;
    float yPosition;

    bool acceptingInput;
    public TransitionController transitionController;
    public GameObject prompts;
    public GameObject statsPrompt;
    public ButtonPromptObject statsPromptObject;
    public ButtonPromptObject mainMenuPromptObject;
    public RectTransform credits;
    public RectTransform overlay;
    public TextMeshProUGUI textField;
    public GameObject youSureModal;
    public bool youSureEngaged;
    WidgetSatchelScene returnScene;


    // Start is called before the first frame update
    void Start()
    {
        // Same start offset as resetCredits and the end-of-credits reset.
        yPosition = -560;
        credits.anchoredPosition = new Vector2(0, yPosition);

        // With no loaded game data the stats prompt is hidden. That also turns off the CONFIRM
        // branch in Update, which checks statsPrompt.activeSelf.
        if(GameManager.currentGameData == null)
        {
            statsPrompt.SetActive(false);
        }

        // Invoke runs on scaled time, so a leftover time scale of 0 would keep acceptInput from
        // ever running.
        Time.timeScale = 1;

        Invoke("acceptInput", 1); //don't allow input for the first second so we don't get a false "a" input
    }


    void acceptInput()
    {
        acceptingInput = true;
        // The transition into this scene switched input off; the menu layout brings it back.
        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.MENU);
    }
    /// <summary>
    /// Puts the prompt's display name in the modal and hides the credits and prompts.
    /// youSureEngaged also stops scrolling in Update.
    /// </summary>
    public void engageYouSureModal(ButtonPromptObject buttonPromptObject)
    {
        textField.text = buttonPromptObject.displayName;
        youSureModal.SetActive(true);
        youSureEngaged = true;
        acceptingInput = false;
        credits.gameObject.SetActive(false);
        prompts.SetActive(false);
    }

    public void disengageYouSureModal()
    {
        youSureModal.SetActive(false);
        credits.gameObject.SetActive(true);
        prompts.SetActive(true);
        acceptingInput = true;
        youSureEngaged = false;
    }

    public void resetCredits()
    {
        youSureModal.SetActive(false);
        youSureEngaged = false;
        // Brings back what engageYouSureModal hid, as disengageYouSureModal does.
        credits.gameObject.SetActive(true);
        prompts.SetActive(true);
        acceptingInput = true;

        yPosition = -560;
        credits.anchoredPosition = new Vector2(0, yPosition);
    }




    // Update is called once per frame
    void Update()
    {
        if(acceptingInput)
        {
            if(ControllerManager.getButtonDown(WidgetSatchelAction.BACK))
            {
                engageYouSureModal(mainMenuPromptObject);
                returnScene = WidgetSatchelScene.titleScreen;
            }
            else if (statsPrompt.activeSelf && ControllerManager.getButtonDown(WidgetSatchelAction.CONFIRM))
            {
                engageYouSureModal(statsPromptObject);
                returnScene = WidgetSatchelScene.statsScreen;
            }
        }
        

        if(!youSureEngaged)
        {
            // Scroll input beyond ±0.1 sets the speed to 20 times the axis, so 0.5 moves 10 units
            // per frame and a negative axis scrolls back. Otherwise the credits advance 2 units
            // per frame.
            if (ControllerManager.getAxisRaw(WidgetSatchelAction.MOUSE_SCROLL) > 0.1f || ControllerManager.getAxisRaw(WidgetSatchelAction.MOUSE_SCROLL) < -0.1f)
            {
                speed = ControllerManager.getAxisRaw(WidgetSatchelAction.MOUSE_SCROLL) * 20;
            }
            else
            {
                speed = 2;
            }

            yPosition += speed;
            credits.anchoredPosition = new Vector2(0, yPosition);
            overlay.anchoredPosition = new Vector2(0, yPosition / 4);

            // Once past the panel's full height the credits have finished: the position resets and
            // the title-screen modal opens.
            if (yPosition > credits.rect.height)
            {
                yPosition = -560;
                credits.anchoredPosition = new Vector2(0, yPosition);
                overlay.anchoredPosition = new Vector2(0, yPosition / 4);

                engageYouSureModal(mainMenuPromptObject);
                returnScene = WidgetSatchelScene.titleScreen;
            }
            else if(yPosition < -1580)
            {
                // Scrolling back stops at -1580.
                yPosition = -1580;
            }
        }
       

    }

    public void returnToMainMenu()
    {
        // Uses the returnScene set in Update, so it goes to the title or stats screen depending on
        // which modal was opened.
        transitionController.transitionToScene(returnScene, false, true);
    }
}
