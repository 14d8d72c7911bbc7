/*
 * Pickup that spawns landing and collection effects, reports its type to GameManager when
 * collected, and sets a level-one flag when the type is a wrench.
 */
using UnityEngine;

public class CollectableDoohickeyController : MonoBehaviour {
  public GameObject landSfxPrefab;
  public GameObject collectSfxPrefab;
  [HideInInspector]
  public DoohickeyType type;
  public SpriteRenderer spriteRenderer;


  public void playLandingFX() {
    // Spawned as a child so it follows the pickup, then moved to the pickup's origin by resetting
    // its local position.
    GameObject temp = Instantiate(landSfxPrefab, Vector2.zero, Quaternion.identity, transform);
    temp.transform.localPosition = Vector2.zero;
  }

  public void Collect(){
    GameManager.onAwardDoohickey(type);
    Rumble.set(0, 0.1f, 0.1f, RumbleType.COLLECT);
    GameObject temp = Instantiate(collectSfxPrefab, Vector2.zero, Quaternion.identity, null);
    temp.transform.position = this.transform.position;
    
    if(type == DoohickeyType.Wrench && GameManager.currentGameData.currentScene ==
      WidgetSatchelScene.level1 ) {
      GameManager.currentGameData.fabricatedWrenchOnLevel1 = true;
      Debug.Log("Collected Wrench on Level 1!");
    }
  }
}
