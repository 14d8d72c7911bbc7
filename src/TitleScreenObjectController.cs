using UnityEngine;

public class TitleScreenObjectController : MonoBehaviour {

	// Begin the objects at a random frame.
	void Start() {
		// Advancing the animator by a random 0 to 19 seconds keeps looping objects out of step.
		GetComponent<Animator> ().Update (WidgetSatchelUtilities.randomRumber.Next (0, 20));
	}
}
