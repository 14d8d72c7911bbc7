/*
 * On the player's first trigger contact, shows an optional modal, gives the player the satchel and
 * launches the HUD. It re-enables pausing through a Timer of 1000, then hides the sprite and
 * disables the collider.
 */
using UnityEngine;
using BrariZo;


public class OpeningCutsceneControllerSatchel : MonoBehaviour
  , IWidgetSatchelPreprocessable
{
  private PlayerController sprocket;
  public AudioSource landingSound;
  public AudioSource collectionSound;
  public ModalContentObject modalContentObject;
  private bool triggerEnabled = true;
  public HudController hudController;
  

  public void preprocessHandler() {   
    if(hudController == null ) {
      hudController = GameObject.Find("HUD").GetComponent<HudController>();
    }
  }

  void playLandingSound(){
    landingSound.Play();
  }

  void Start() {
    // The HUD is found by name during preprocessing; Start falls back to the CanvasAtlas instance
    // if it is still unset.
    if(hudController == null ) {
      hudController = CanvasAtlas.instance.hud;
    }
  }

  void OnTriggerEnter2D(Collider2D other) {
    if(other.gameObject.tag == "Player" && triggerEnabled ){
      triggerEnabled = false;
      
      if(modalContentObject != null) {
        ModalBoxController.instance.launchModal( modalContentObject, ModalType.NORMAL, 0 );
      }

      sprocket = other.gameObject.GetComponent<PlayerController>();

      sprocket.AddSatchel();
      hudController.launchHUD();
      Timer timer = new Timer(1000, () => {
        HudController.allowPause = true;
      } );
      timer.start();
      this.GetComponent<SpriteRenderer>().enabled = false;
      collectionSound.Play();
      this.GetComponent<BoxCollider2D>().enabled = false;
    }
  }
}
