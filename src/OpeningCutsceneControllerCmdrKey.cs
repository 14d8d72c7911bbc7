/*
 * Steps the sprite back through sorting orders 20, 10 and 0 as the character passes behind
 * scenery. The satchel rides along as a child until dropSatchel unparents it and plays "Place".
 */
using UnityEngine;

public class OpeningCutsceneControllerCmdrKey : MonoBehaviour {
  private SpriteRenderer spriteRenderer;
  public GameObject satchel;

  void Start() {
    spriteRenderer = this.GetComponent<SpriteRenderer>();
    if(satchel){
      satchel.transform.parent = this.transform;
    }
    spriteRenderer.sortingOrder = 20;
  }

  public void goBehindRailing() {
    spriteRenderer.sortingOrder = 10;
  }
  public void goBehindOpsTable() {
    spriteRenderer.sortingOrder = 0;
  }

  public void dropSatchel() {
    goBehindOpsTable();
    satchel.transform.parent = null;
    satchel.GetComponent<Animator>().Play("Place");
  }
}
