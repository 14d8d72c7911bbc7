/*
 * Forwards physics callbacks from helper components to three delegates, enter, stay and exit, that
 * other code subscribes to. preprocessHandler adds one helper per enabled check flag, links it
 * back here and records it in a hidden serialized list; each helper calls its delegate for both
 * trigger and collision events. Setting triggersEnabled false mutes every helper by clearing its
 * back reference, and setting it true relinks them.
 */
using UnityEngine;

public class TriggerController : MonoBehaviour, IWidgetSatchelPreprocessable {
    public bool checkOnEnter = true;
    public bool checkOnStay = true;
    public bool checkOnExit = true;

    public WidgetSatchelTrigger enter;
    public WidgetSatchelTrigger stay;
    public WidgetSatchelTrigger exit;

    private bool _triggersEnabled = true;

    private TriggerControllerOnEnter onEnterComponent;
    private TriggerControllerOnStay onStayComponent;
    private TriggerControllerOnExit onExitComponent;

    [HideInInspector]
    [SerializeField]
    private System.Collections.Generic.List<TriggerControllerCallback> triggers;

    public void preprocessHandler() {
        // A fresh list is built here, so the setter below needs this to have run; a second call
        // adds another set of helpers.
        triggers = new System.Collections.Generic.List<TriggerControllerCallback>();
        if (checkOnEnter) {
            onEnterComponent = gameObject.AddComponent<TriggerControllerOnEnter>();
            onEnterComponent.triggerController = this;
            triggers.Add(onEnterComponent);
        }
        if (checkOnStay) {
            onStayComponent = gameObject.AddComponent<TriggerControllerOnStay>();
            onStayComponent.triggerController = this;
            triggers.Add(onStayComponent);
        }
        if (checkOnExit) {
            onExitComponent = gameObject.AddComponent<TriggerControllerOnExit>();
            onExitComponent.triggerController = this;
            triggers.Add(onExitComponent);
        }
    }

    public bool triggersEnabled {
        get {
            return _triggersEnabled;
        }
        set {
            _triggersEnabled = value;
            // Helpers check their reference before calling, so a null reference silences them
            // without removing any component.
            foreach (TriggerControllerCallback trigger in triggers) {
                if (value) {
                    trigger.triggerController = this;
                }
                else {
                    trigger.triggerController = null;
                }
            }
        }
    }
}
