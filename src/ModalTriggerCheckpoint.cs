using UnityEngine;

/// <summary>
/// Shows the modal trigger only when entering through the Start enter point.
/// </summary>
public class ModalTriggerCheckpoint : MonoBehaviour {

    public GameObject modalTriggerGameObject;

    void Start() {

        // If this is the start of the game, activate the modal trigger
        if (GameManager.currentGameData.currentEnterPoint == EnterPointType.START) {
            modalTriggerGameObject.SetActive(true);
        }
        // If this is not the start of the game, disable the modal trigger
        else {
            modalTriggerGameObject.SetActive(false);
        }
    }
}
