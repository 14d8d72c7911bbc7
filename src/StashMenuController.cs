/*
 * When the stash menu is enabled, it makes the item for the currently equipped socks the menu's
 * first selection.
 */
using UnityEngine;

public class StashMenuController : MonoBehaviour, IWidgetSatchelPreprocessable
{
  [SerializeField] [HideInInspector]
  private MenuController menuController;

  [SerializeField] [HideInInspector]
  private CollectionItem[] collectionItems;


  public void preprocessHandler()
  {
    menuController = GetComponent<MenuController>();
    collectionItems = GetComponentsInChildren<CollectionItem>();
  }

  void OnEnable()
  {
    // Reads the ID of the equipped socks, where 0 counts as no socks equipped.
    int currentSockID = GameManager.currentGameData.currentEquippedSocks;

    foreach (CollectionItem item in collectionItems)
    {
      int trinketID = ((TrinketObject)item.scriptableObject).trinketID;

      // When the ID is 0, the first item in the array wins. When no item matches,
      // firstSelectedObject keeps its previous value.
      if (currentSockID == trinketID || currentSockID == 0)
      {
        menuController.firstSelectedObject = item.gameObject;
        break;
      }
    }
  }
}
