using UnityEngine;

public class SatchelController : MonoBehaviour
{
    public float displayUpdateSpeed = 4;
    float currentDisplayWidgets;
    [System.NonSerialized] public float currentRealWidgets;
    float displayChangeVelocity;
    Animator animator;

    private void Awake() {
        animator = GetComponent<Animator> ();
    }

    void Start()
    {
        GameManager.onSetWidgetsValue += fillSatchel;
        if (GameManager.currentGameData != null)
        {
            currentRealWidgets = GameManager.currentGameData.widgets;
        }
    }

    void OnDestroy()
    {
        GameManager.onSetWidgetsValue -= fillSatchel;
    }

    // Update is called once per frame
    private void Update() {
        // animation goes from 0 - 1, multiply by 45 to match widget count when animating. after that lerping is done to catch up when needed.

        animator.Play ("Satchel", 0, currentDisplayWidgets / 45f); 

        // Smooth time is 1 / displayUpdateSpeed, so the default 4 gives about 0.25 seconds.
        currentDisplayWidgets = Mathf.SmoothDamp (currentDisplayWidgets, currentRealWidgets, ref displayChangeVelocity, 1 / displayUpdateSpeed);
    }

    void fillSatchel(int value, int previousValue)
    {
        if (currentRealWidgets < value)
        {
            // Overshoot by 12 only on a rise, so SmoothDamp eases the display back down to the
            // real count; drops are only smoothed.
            currentDisplayWidgets = value + 12;
        }
        currentRealWidgets = value;
    }
}
