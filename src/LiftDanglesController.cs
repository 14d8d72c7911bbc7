/*
 * Puts this object and its active descendants on the default physics layer when preprocessed.
 */
using UnityEngine;

public class LiftDanglesController : MonoBehaviour, IWidgetSatchelPreprocessable {

    public void preprocessHandler() {
        foreach (Transform child in GetComponentsInChildren<Transform>()) {
            child.gameObject.layer = PhysicsLayer.DEFAULT;
        }
    }

}
