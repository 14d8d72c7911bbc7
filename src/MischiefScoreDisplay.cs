/*
 * Shows the mischief score as text and bumps it up and down with a short tween each time
 * MischiefManager.onAwardMischief fires. When the score moves into a new bracket, it also slides
 * the panel on screen for a while. Awake seeds previousMischiefValue, and each award compares it
 * with GameManager.currentGameData.mischiefScore through checkValue before overwriting it. Timed
 * reveals and setPauseVisibleState share the revealed, revealRecentlyHappened and
 * pauseVisibleState flags and drive the same animator triggers.
 */
using BrariZo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.Tween;

public class MischiefScoreDisplay : MonoBehaviour {

    /// <summary>
    /// setPauseVisibleState parks the panel at this y, while checkThreshold uses the other
    /// constant, so the pause view and a reveal place the panel at different heights.
    /// </summary>
    const float bottomOfScreenAndOffScreenYPosition = -790f;
    const float mischiefDisplayOnscreenYPosition = -940f;

    /// <summary>
    /// Because this is static, setting it blocks threshold reveals on every instance; the text and
    /// the bump tween still update.
    /// </summary>
    public static bool suppressDisplay;
    public TextMeshProUGUI textMeshProText;
    public Image fade;
    public Animator animator;
    public float revealDuration = 3f;
    float yValueOriginal;
    float xValueOriginal;
    public RectTransform rectTransform;
    int previousMischiefValue;
    /// <summary>
    /// While this is true, a finishing reveal timer leaves the animator on and starts no cooldown.
    /// </summary>
    bool pauseVisibleState = false;
    bool revealed = false;
    /// <summary>
    /// This cooldown flag is set when a reveal hides and cleared one revealDuration later; unforced
    /// reveals are blocked in that gap.
    /// </summary>
    bool revealRecentlyHappened = false;

    /// <summary>
    /// Shows or hides the panel for the pause view without the fade. Setting one trigger and
    /// resetting the other clears any still-pending opposite trigger, so the animator does not flip
    /// straight back.
    /// </summary>
    public void setPauseVisibleState(bool value) {
        fade.enabled = false;
        pauseVisibleState = value;
        rectTransform.anchoredPosition = new Vector2(0, bottomOfScreenAndOffScreenYPosition);
        if (value == true) {
            animator.SetTrigger("On");
            animator.ResetTrigger("Off");
        } else {
            animator.SetTrigger("Off");
            animator.ResetTrigger("On");
        }
    }

    void Awake() {
        yValueOriginal = textMeshProText.rectTransform.anchoredPosition.y;
        xValueOriginal = textMeshProText.rectTransform.anchoredPosition.x;
        // The static event would otherwise keep calling this component after it is destroyed,
        // which is why OnDestroy removes the handler.
        MischiefManager.onAwardMischief += updateMischiefScore;
        textMeshProText.text = GameManager.currentGameData.mischiefScore.ToString("n0");
        // Seeding from the loaded score means the first award is compared against that score, not
        // zero, so a high saved score does not trigger a reveal on its own.
        previousMischiefValue = GameManager.currentGameData.mischiefScore;
    }

    void OnDestroy() {
        MischiefManager.onAwardMischief -= updateMischiefScore;
    }

    /// <summary>
    /// Maps a score to the lower bound of its bracket by keeping the leading digit and zeroing the
    /// rest, from 100 up to 90000000. For example, 250 gives 200, 1500 gives 1000 and 45678 gives
    /// 40000. Scores below 100, negative scores and scores of 100000000 or more all give 0, so they
    /// share one bracket.
    /// </summary>
    int checkValue(int score){
        if (score >= 100 && score < 200)
        {
            return 100;
        }
        if (score >= 200 && score < 300)
        {
            return 200;
        }
        if (score >= 300 && score < 400)
        {
            return 300;
        }
        if (score >= 400 && score < 500)
        {
            return 400;
        }
        if (score >= 500 && score < 600)
        {
            return 500;
        }
        if (score >= 600 && score < 700)
        {
            return 600;
        }
        if (score >= 700 && score < 800)
        {
            return 700;
        }
        if (score >= 800 && score < 900)
        {
            return 800;
        }
        if (score >= 900 && score < 1000)
        {
            return 900;
        }
        if (score >= 1000 && score < 2000)
        {
            return 1000;
        }
        if (score >= 2000 && score < 3000)
        {
            return 2000;
        }
        if (score >= 3000 && score < 4000)
        {
            return 3000;
        }
        if (score >= 4000 && score < 5000)
        {
            return 4000;
        }
        if (score >= 5000 && score < 6000)
        {
            return 5000;
        }
        if (score >= 6000 && score < 7000)
        {
            return 6000;
        }
        if (score >= 7000 && score < 8000)
        {
            return 7000;
        }
        if (score >= 8000 && score < 9000)
        {
            return 8000;
        }
        if (score >= 9000 && score < 10000)
        {
            return 9000;
        }
        if (score >= 10000 && score < 20000)
        {
            return 10000;
        }
        if (score >= 20000 && score < 30000)
        {
            return 20000;
        }
        if (score >= 30000 && score < 40000)
        {
            return 30000;
        }
        if (score >= 40000 && score < 50000)
        {
            return 40000;
        }
        if (score >= 50000 && score < 60000)
        {
            return 50000;
        }
        if (score >= 60000 && score < 70000)
        {
            return 60000;
        }
        if (score >= 70000 && score < 80000)
        {
            return 70000;
        }
        if (score >= 80000 && score < 90000)
        {
            return 80000;
        }
        if (score >= 90000 && score < 100000)
        {
            return 90000;
        }
        if (score >= 100000 && score < 200000)
        {
            return 100000;
        }
        if (score >= 200000 && score < 300000)
        {
            return 200000;
        }
        if (score >= 300000 && score < 400000)
        {
            return 300000;
        }
        if (score >= 400000 && score < 500000)
        {
            return 400000;
        }
        if (score >= 500000 && score < 600000)
        {
            return 500000;
        }
        if (score >= 600000 && score < 700000)
        {
            return 600000;
        }
        if (score >= 700000 && score < 800000)
        {
            return 700000;
        }
        if (score >= 800000 && score < 900000)
        {
            return 800000;
        }
        if (score >= 900000 && score < 1000000)
        {
            return 900000;
        }
        if (score >= 1000000 && score < 2000000)
        {
            return 1000000;
        }
        if (score >= 2000000 && score < 3000000)
        {
            return 2000000;
        }
        if (score >= 3000000 && score < 4000000)
        {
            return 3000000;
        }
        if (score >= 4000000 && score < 5000000)
        {
            return 4000000;
        }
        if (score >= 5000000 && score < 6000000)
        {
            return 5000000;
        }
        if (score >= 6000000 && score < 7000000)
        {
            return 6000000;
        }
        if (score >= 7000000 && score < 8000000)
        {
            return 7000000;
        }
        if (score >= 8000000 && score < 9000000)
        {
            return 8000000;
        }
        if (score >= 9000000 && score < 10000000)
        {
            return 9000000;
        }
        if (score >= 10000000 && score < 20000000)
        {
            return 10000000;
        }
        if (score >= 20000000 && score < 30000000)
        {
            return 20000000;
        }
        if (score >= 30000000 && score < 40000000)
        {
            return 30000000;
        }
        if (score >= 40000000 && score < 50000000)
        {
            return 40000000;
        }
        if (score >= 50000000 && score < 60000000)
        {
            return 50000000;
        }
        if (score >= 60000000 && score < 70000000)
        {
            return 60000000;
        }
        if (score >= 70000000 && score < 80000000)
        {
            return 70000000;
        }
        if (score >= 80000000 && score < 90000000)
        {
            return 80000000;
        }
        if (score >= 90000000 && score < 100000000)
        {
            return 90000000;
        }
        return 0;
    }

    /// <summary>
    /// Reveals only when the two scores fall in different brackets. For example, 950 to 1020 (900
    /// vs 1000) reveals, while 1200 to 1900 (both 1000) does not.
    /// </summary>
    void checkThreshold(int oldValue, int newValue, bool forceDisplay = false) {
        int convertedOldValue = checkValue(oldValue);
        int convertedNewValue = checkValue(newValue);

        // Since && binds tighter than ||, forceDisplay bypasses both the revealed and the cooldown
        // flags, but suppressDisplay still blocks everything.
        if (convertedOldValue != convertedNewValue && (revealed == false && revealRecentlyHappened == false || forceDisplay) && !suppressDisplay) {
            fade.enabled = true;
            rectTransform.anchoredPosition = new Vector2(0, mischiefDisplayOnscreenYPosition);
            revealed = true;
            animator.SetTrigger("On");
            animator.ResetTrigger("Off");
            // The reveal ends after revealDuration scaled by 1000 (3000 for the default of 3). If
            // the pause view holds the panel, it stays on and no cooldown starts.
            new Timer(revealDuration * 1000f, () => {
                revealed = false;
                if (pauseVisibleState == false) {
                    if (animator) animator.SetTrigger("Off");
                    if (animator) animator.ResetTrigger("On");
                    revealRecentlyHappened = true;
                    // A second timer of the same length ends the cooldown, so the next unforced
                    // reveal can start two revealDuration spans after the previous one began.
                    Timer newTimer = new Timer(revealDuration * 1000f, () => {
                        revealRecentlyHappened = false;
                    }, 1);
                    newTimer.start();
                }
            }, 1).start();
        }
    }

    /// <summary>
    /// Reads the new total from GameManager rather than taking it as an argument.
    /// </summary>
    void updateMischiefScore(bool forceDisplay = false) {

        //Display and turn on for a moment this if we have reached new intervals
        checkThreshold(previousMischiefValue, GameManager.currentGameData.mischiefScore, forceDisplay);

        // This update must come after checkThreshold, which needs the old value to detect a
        // bracket change.
        previousMischiefValue = GameManager.currentGameData.mischiefScore;


        //Do a tween animation to indicate it has been updated
        float xValueOriginal = textMeshProText.rectTransform.anchoredPosition.x;
        float yValueChange = 15f;
        float yValueDown = -15f;
        // In the first half of the bump, the text rises 15 units over 0.15 seconds; the null
        // guards skip updates if the text object is destroyed mid-tween.
        gameObject.Tween("unscaled_MischiefCounter",yValueOriginal,yValueOriginal + yValueChange,.15f,TweenScaleFunctions.QuarticEaseIn,(t) =>
        {
            if(textMeshProText)textMeshProText.rectTransform.anchoredPosition =  new Vector3(xValueOriginal, t.CurrentValue);
        },(t) =>
        {
            // At the midpoint the text jumps to 15 below rest and the new score is written, then
            // it eases back up to yValueOriginal, so the number changes between the two moves.
            if(textMeshProText) {
                textMeshProText.rectTransform.anchoredPosition = new Vector3(xValueOriginal, yValueOriginal + yValueDown);
                textMeshProText.text = GameManager.currentGameData.mischiefScore.ToString("n0");
                textMeshProText.gameObject.Tween("unscaled_MischiefCounter",yValueOriginal + yValueDown,yValueOriginal,.15f,TweenScaleFunctions.QuarticEaseOut,(t2) =>
                {
                    if(textMeshProText) textMeshProText.rectTransform.anchoredPosition =  new Vector3(xValueOriginal, t2.CurrentValue);
                },(t2) =>
                {
                    if(textMeshProText) textMeshProText.rectTransform.anchoredPosition =  new Vector3(xValueOriginal, yValueOriginal);
                });
            }
        }).ForceUpdate = true;
    }
}
