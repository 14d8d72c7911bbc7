using UnityEngine;
using UnityEngine.Events;
using BrariZo;

/// <summary>
/// Yes or no modal: START invokes onYes, SELECT invokes onNope.
/// </summary>
public class YouSureModalController : MonoBehaviour {

	public UnityEvent onYes;
	public UnityEvent onNope;
	bool acceptingPrompts = false;

	// Start a timer for the buffer. This avoids the buffer period pressing a button by accident.

	void OnEnable () {

		// For 400 ms after opening, input is ignored so the press that opened it does not also
		// answer it.
		Timer bufferTimer = new Timer (400, () => {
			acceptingPrompts = true;
		}); bufferTimer.start ();
	}

    void OnDisable() {
		acceptingPrompts = false;
	}

    void Update () {

		if (acceptingPrompts) {
			// Button release is used rather than press, so a held button does not fire on the
			// first accepted frame.
			if (ControllerManager.getButtonUp (WidgetSatchelAction.CONFIRM)) {
				onYes.Invoke ();
			}

			else if (ControllerManager.getButtonUp (WidgetSatchelAction.BACK)) {
				onNope.Invoke ();
			}
		}
	}
}
