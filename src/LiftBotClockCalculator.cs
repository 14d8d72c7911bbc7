/*
 * Times the gap between the first two toggles of door in fixed-step ticks and uses it as the
 * lift's liftDuration. The LiftController stays disabled until that gap is measured.
 */
using UnityEngine;

[RequireComponent (typeof (LiftController))]
public class LiftBotClockCalculator : MonoBehaviour
{
    private LiftController lift;
    public DoorController door;

    private int switchToggles;
    private float timerStartTime;
    private float timerEndTime;

    void Start ()
    {
        lift = GetComponent <LiftController> ();
        // The lift stays disabled until the second toggle sets its duration.
        lift.enabled = false;
        door.onDeviceToggled += toggleHandler;
    }

    public void toggleHandler (object toggleAction)
    {
        SwitchCounter();
    }

    private void SwitchCounter ()
    {
        switchToggles += 1;

        if (switchToggles == 1)
        {
            timerStartTime = Mathf.Ceil (Time.time / Time.fixedDeltaTime);
            return; // start timer.
        }
        if (switchToggles == 2)
        {
            timerEndTime = Mathf.Ceil (Time.time / Time.fixedDeltaTime);
            // Ticks are rounded up. With a 0.02 step, times 1.005 and 3.51 give 51 and 176, so the
            // lift gets 125 × 0.02 = 2.5 seconds. A third or later toggle changes nothing.
            lift.liftDuration = (timerEndTime - timerStartTime) * Time.fixedDeltaTime;
            lift.enabled = true;
        }
    }
}
