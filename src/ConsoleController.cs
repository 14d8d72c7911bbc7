using UnityEngine;

/// <summary>
/// A key console: the first time the player touches it while owning the Key doohickey, it turns
/// on every controlled element. The activation is saved in status.isInActivatedState.
/// </summary>
public class ConsoleController : ToggleDeviceController
{
    protected override void Start()
    {
        objectType = SavableGameObjectType.CONSOLE;

        base.Start();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !status.isInActivatedState && GameManager.currentGameData.ownedDoohickies.Contains(DoohickeyType.Key))
        {
            status.isInActivatedState = true;

            foreach (ConsoleControllable controlledElement in controlledElements)
            {
                if (controlledElement)
                {
                    controlledElement.toggleOn();
                    controlledElement.mechanismToggledStatHandler();
                }
            }
        }
    }
}
