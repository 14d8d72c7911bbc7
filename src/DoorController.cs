using UnityEngine;

/// <summary>
/// A console-controlled door. It starts closed (open when invertDefaultState is set); toggleOn
/// moves it to the other state and toggleOff back. The state is saved in status.doorIsOpen, and
/// every toggle is reported through onDeviceToggled with its ToggleAction.
/// </summary>
public class DoorController : ConsoleControllable
{
    public Animator animator;

    public WidgetSatchelObjectEvent onDeviceToggled;

    private bool doorIsOpen;

    protected override void Start()
    {
        objectType = SavableGameObjectType.DOOR;
        // The default pose is set first; a saved status overrides it in base.Start.
        doorIsOpen = invertDefaultState;

        base.Start();

        animator.Play(doorIsOpen ? "Open" : "Closed");
    }

    protected override void getValuesFromStatusObject()
    {
        base.getValuesFromStatusObject();
        doorIsOpen = status.doorIsOpen;
    }

    protected override void writeValuesToStatusObject()
    {
        base.writeValuesToStatusObject();
        status.doorIsOpen = doorIsOpen;
    }

    public override void toggle()
    {
        setDoorOpen(!doorIsOpen);
        deviceToggled(ToggleAction.TOGGLE);
    }

    public override void toggleOn()
    {
        setDoorOpen(!invertDefaultState);
        deviceToggled(ToggleAction.TOGGLE_ON);
    }

    public override void toggleOff()
    {
        setDoorOpen(invertDefaultState);
        deviceToggled(ToggleAction.TOGGLE_OFF);
    }

    private void setDoorOpen(bool value)
    {
        if (doorIsOpen == value)
        {
            return;
        }

        doorIsOpen = value;
        animator.Play(doorIsOpen ? "Opening" : "Closing");

        if (doorIsOpen && isKeyControlled)
        {
            MischiefManager.keyDoorOpened();
            MischiefManager.awardMischief(MischiefManager.staticGameValuesObject.mischiefPointsKeyDoorOpened);
        }
    }

    private void deviceToggled(ToggleAction toggleAction)
    {
        if (onDeviceToggled != null)
        {
            onDeviceToggled(toggleAction);
        }
    }
}
