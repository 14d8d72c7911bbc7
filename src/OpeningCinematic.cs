/*
 * Holds back player control during the opening. Awake blocks input and stops the level granting
 * control, and Start plays the cinematic. enablePlayerControl restores the default layout,
 * optionally disables pausing, shows the prompt and destroys this object.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class OpeningCinematic : MonoBehaviour {
  public ProCamera2DCinematics cinematics;
  public GameObject moveItPrompt;
  public bool allowPause;
  public LevelController levelController;
  void Awake() {
    ControllerManager.setInputLayout(false);
    levelController.enableControlOnStart = false;
  }

  void Start() {
    cinematics.Play();
  }

  public void enablePlayerControl(){
    ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.DEFAULT);
    if(!allowPause){
      HudController.allowPause = false;
    }
    if(moveItPrompt){
      moveItPrompt.SetActive(true);
    }
    Destroy(this.gameObject);
  }
}
