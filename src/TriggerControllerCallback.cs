/*
 * Base for the forwarding helpers: holds the TriggerController they call.
 */
using UnityEngine;

public class TriggerControllerCallback : MonoBehaviour {
    public TriggerController triggerController;
}
