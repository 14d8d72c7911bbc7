using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DigitalRuby.Tween;
using BrariZo;
using UnityEngine.SceneManagement;
/// <summary>
/// <para>This class controls the HUD on-screen as well as controlling the game timer</para>
/// </summary>
public class HudController : MonoBehaviour, IWidgetSatchelPreprocessable
{
    /// <summary>
    /// <para>Set to false to not allow the pause menu to appear (in certain level scenes, even during boss fights)</para>
    /// </summary>
    public static bool allowPause = true;
    /// <summary>
    /// <para>Can idle prompts appear</para>
    /// </summary>
    public static bool idlePromptsAllowed = false;
    /// <summary>
    /// <para>How long the player has been idle while idle prompts are allowed</para>
    /// </summary>
    public static float idlePromptsTimer = 0f;
    /// <summary>
    /// <para>Once the idle prompts have appeared are they currently shown, or hidden</para>
    /// </summary>
    public static bool idlePromptsUp = false;


    /// <summary>
    /// The widget counter's resting Y position; the tween always returns here, whatever position
    /// the counter had before.
    /// </summary>
    private float yValueOriginal = -45f;

    /// <summary>
    /// <para>Does the HUD go up automatically at start, or will it need to appear when called by another script</para>
    /// </summary>
    public bool launchAtStart = true;
    /// <summary>
    /// <para>The amount of time before the idle prompts as seen in the editor are allowed to appear</para>
    /// </summary>
    public float timeBeforeIdlePromptsAppear = 15f;

    /// <summary>
    /// <para>How much time the player has played in the game, without counting number of deaths</para>
    /// </summary>
    public float gameTimeElapsed;
    /// <summary>
    /// <para>How much time the player has played in the game by actually starting the game and not something else</para>
    /// </summary>
    public float realTimeElapsed;

    float xValueOriginal;
    float yValueUp;
    float yValueDown;

    [SerializeField] private TextMeshProUGUI widgetCounterTextField;
    [SerializeField] private TextMeshProUGUI elapsedTimeTextField;
    /// <summary>
    /// <para>The idle prompts controller for end-level HUD</para>
    /// </summary>
    [SerializeField] private PromptsController idlePrompts;


    /// <summary>
    /// <para>The Static with the delegate event call for when to update the game time, because there are three ways to update game time</para>
    /// <para>This will be the most often called event</para>
    /// </summary>
    public static WidgetSatchelEvent onUpdateGameTime;
    /// <summary>
    /// <para>A variable to determine if we allow the HUD to come up at specific times (was used during the demo)</para>
    /// </summary>
    public bool hiddenInThisScene;
    /// <summary>
    /// <para>Used to keep the game timer working at all times after the player "Launches" the game, regardless of whether the HUD is on-screen or not</para>
    /// </summary>
    public bool runTimerEvenIfNotLaunched;
    [SerializeField, HideInInspector]
    private Animator animator;
    public RectTransform statsTransform;
    public RectTransform weightTransform;
    
    public void preprocessHandler()
    {
        animator = GetComponent<Animator>();
    }
    private void Awake()
    {
        SaveOperations.onCheckpoint += checkpointHandler;
        GameManager.onSetWidgetsValue += updateWidgetCounter;
        // The subscriptions are made in Awake and removed in OnDestroy, so the static events keep
        // no link to a destroyed HUD.
        onUpdateGameTime += updateGameTime;
    }
    private void OnDestroy()
    {
        SaveOperations.onCheckpoint -= checkpointHandler;
        GameManager.onSetWidgetsValue -= updateWidgetCounter;
        onUpdateGameTime -= updateGameTime;
        // The real time is written back on destroy so that time played since the last checkpoint
        // still reaches the game data.
        updateRealTime();
    }
    private void Start()
    {
        widgetCounterTextField.text = GameManager.currentGameData.widgets.ToString();
        

        //"Allocate" game timer value references and time:
        
        gameTimeElapsed = GameManager.currentGameData.gameTimeElapsed;
        realTimeElapsed = GameManager.currentGameData.realTimeElapsed;

        // The timer stays off until launchHUD runs, unless this HUD is set up not to launch and to
        // run its timer anyway.
        GameManager.timerEnabled = false;
        if (!launchAtStart && runTimerEvenIfNotLaunched)
        {
            GameManager.timerEnabled = true;
        }
        
        animator.Play("Off");

    }
    private void OnEnable()
    {
        if (launchAtStart)
        {
            // The delay lets Start, which runs after OnEnable, finish and play "Off" before the
            // HUD fades in. This runs again each time the object is re-enabled.
            Invoke("launchHUD", 0.5f);
        }

    }

    /// <summary>
    /// <para>Does the HUD automatically appear when it's first activated</para>
    /// <para>This is also in-charge of starting the timer when the player gains control the first time</para>
    /// </summary>
    public void launchHUD()
    {
        showHUD();
        GameManager.timerEnabled = true;
        idlePromptsAllowed = true;
    }


    /// <summary>
    /// <para>Call the animation to appear using this button, it will activate the animator if it's disabled</para>
    /// </summary>
    public void showHUD()
    {
        // Setting this makes any later re-enable launch the HUD automatically.
        launchAtStart = true;
        animator.enabled = true;
        animator.Play("Fade On");
        // After 1250 ms the HUD snaps to "On". If disableAnimator ran in the meantime, the two
        // panels are placed at their on-screen positions by hand instead.
        Timer timer = new Timer(1250, delegate
        {
            if (animator.enabled)
            {
                animator.Play("On");
            }
            else
            {
                if (statsTransform)
                {
                    statsTransform.anchoredPosition = new Vector2(0, -106);
                }
                if (weightTransform)
                {
                    weightTransform.anchoredPosition = new Vector2(0, -105);
                }
            }
        }, 1, null, false);
        timer.start(true);
    }
    /// <summary>
    /// <para>Tell the HUD to move down (Name is outdated)</para>
    /// </summary>
    public void hideHUD()
    {
        animator.enabled = true;
        animator.Play("Fade Off");
    }
    /// <summary>
    /// <para>Turn off the animator, for when the game gains control after an abrupt pause by a doohickey, this way the HUD does not come down instantly</para>
    /// </summary>
    public void disableAnimator()
    {
        animator.enabled = false;
    }

    /// <summary>
    /// <para>The handler for the event when gaining control at a checkpoint</para>
    /// </summary>
    public void checkpointHandler()
    {
        // The write-back waits 1500 ms after a checkpoint, so time from that span is included in
        // what gets saved.
        Timer timer = new Timer(1500, delegate
        {
            updateGameTime();
            updateRealTime();
        }, 1, null, false);
        timer.start(true);
    }

    /// <summary>
    /// <para>The event to call to force an update to the game time (which is what shows up on screen and gets saved)</para>
    /// </summary>
    public void updateGameTime()
    {
        GameManager.currentGameData.gameTimeElapsed = gameTimeElapsed;
    }
    /// <summary>
    /// <para>For the real-time playtime</para>
    /// </summary>
    public void updateRealTime()
    {
            GameManager.currentGameData.realTimeElapsed = realTimeElapsed;
    }

    /// <summary>
    /// <para>Update the widget counter to a new value by tweening it</para>
    /// </summary>
    private void updateWidgetCounter(int value, int previousValue)
    {
        // The current X is kept so that the vertical tween never moves the counter sideways.
        xValueOriginal = widgetCounterTextField.rectTransform.anchoredPosition.x;

        // A gain slides the old number up and brings the new one in from below, and a loss does
        // the reverse. For example, a gain goes -45 to -40, jumps to -65, then returns to -45.
        if (value - previousValue > 0)
        {
            yValueUp = -40;
            yValueDown = -65;
        }
        else
        {
            yValueUp = -70;
            yValueDown = -25;
        }

        // Both halves share the same tween key, so a new change replaces a running one.
        // ForceUpdate keeps it moving even when time is scaled.
        gameObject.Tween("unscaled_WidgetCounter", yValueOriginal, yValueUp, 0.15f, TweenScaleFunctions.QuarticEaseIn, t =>
        {
            // Each callback checks the text field again, because the HUD can be destroyed while
            // the tween is still running.
            if (widgetCounterTextField)
            {
                widgetCounterTextField.rectTransform.anchoredPosition = new Vector3(xValueOriginal, t.CurrentValue);
            }
        }, t =>
        {
            if (widgetCounterTextField)
            {
                widgetCounterTextField.rectTransform.anchoredPosition = new Vector3(xValueOriginal, yValueDown);
                widgetCounterTextField.text = value.ToString();

                widgetCounterTextField.gameObject.Tween("unscaled_WidgetCounter", yValueDown, yValueOriginal, 0.15f, TweenScaleFunctions.QuarticEaseOut, t2 =>
                {
                    if (widgetCounterTextField)
                    {
                        widgetCounterTextField.rectTransform.anchoredPosition = new Vector3(xValueOriginal, t2.CurrentValue);
                    }
                }, t2 =>
                {
                    if (widgetCounterTextField)
                    {
                        widgetCounterTextField.rectTransform.anchoredPosition = new Vector3(xValueOriginal, yValueOriginal);
                    }
                });
            }
        }).ForceUpdate = true;
    }

    public static void allowIdlePrompts(bool value)
    {
        idlePromptsAllowed = value;
    }
    private void Update()
    {
        if (GameManager.timerEnabled)
        {
            // Both clocks grow by the same scaled delta, so they only differ by the values they
            // were loaded with.
            gameTimeElapsed += Time.deltaTime;
            realTimeElapsed += Time.deltaTime;
            elapsedTimeTextField.text = WidgetSatchelUtilities.timeToString(gameTimeElapsed, true);
        }
        if (idlePromptsAllowed)
        {
            if (!idlePromptsUp)
            {
                idlePromptsTimer += Time.deltaTime;
                if (idlePromptsTimer >= timeBeforeIdlePromptsAppear)
                {
                    idlePrompts.appear(1f, 0f);
                    idlePromptsUp = true;
                }
            }
        }
        else
        {
            if (idlePromptsUp)
            {
                // The idle timer is cleared only when prompts that are showing get hidden. If
                // prompts are disallowed before they appear, the timer keeps its value.
                idlePromptsTimer = 0.0f;
                idlePrompts.disappear(0.5f);
                idlePromptsUp = false;
            }
            
        }
        // Any input from player 0 resets the idle countdown and hides prompts that are showing,
        // even while prompts are not allowed.
        if (ControllerManager.getAnyInput(0))
        {
            idlePromptsTimer = 0f;
            if (idlePromptsUp)
            {
                idlePrompts.disappear(0.5f);
                idlePromptsUp = false;
            }
        }
    }
}
