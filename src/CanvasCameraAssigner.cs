/*
 * On Start, sets the assigned canvas's world camera to the level controller's camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasCameraAssigner : MonoBehaviour
{
    public Canvas canvasConponent;

    private void Start()
    {
        canvasConponent.worldCamera = LevelController.instance.cameraComponent;
    }
}
