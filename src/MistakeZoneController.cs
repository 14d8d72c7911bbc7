using UnityEngine;

/// <summary>
/// Triggers a mistake when satchel weight is at or above the threshold.
/// </summary>
public class MistakeZoneController : MonoBehaviour, IWidgetSatchelPreprocessable {

    public SatchelWeight satchelWeightTrigger;
    [HideInInspector] public int satchelWeightTriggerInt;
    public float triggerDelay;

    public void preprocessHandler() {
        // Convert the satchelWeightTrigger enum to an int for faster comparison
        satchelWeightTriggerInt = WidgetSatchelUtilities.convertSatchelWeightToInt(satchelWeightTrigger);
        // Disable the collider view for mistake zones, as there's no way to maintain a constant opacity
        GetComponent<SpriteRenderer>().enabled = false;
    }

    void OnTriggerEnter2D(Collider2D other) {

        // Determine if the user hasn't reached the required Satchel Weight to avoid this mistake zone
        if (GameManager.satchelWeightInt >= satchelWeightTriggerInt) {

            // Maybe add a delay to the mistake, to get control back when no cloud is showing.
            if (triggerDelay > 0F) {

                BrariZo.Timer actionDelay = new BrariZo.Timer(
                    time: 1000 * triggerDelay,
                    action: delegate {
                        MischiefManager.mistakeMake();
                    });

                actionDelay.start(runOnMainThread: true);
            }
            // However, if there's no delay, just make the mistake and reload.
            else {
                MischiefManager.mistakeMake();
            }
        }
    }
}
