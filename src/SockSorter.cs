/*
 * Reorders child CollectionItems in the hierarchy by a rank computed from each item's
 * TrinketObject, so their sibling order follows that rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class SockSorter : MonoBehaviour
{
  public CollectionItem[] socks;
  public List<CollectionItem> socksList;

  public bool validateBool;

  void OnValidate()
  {
  }

  void sortSocks()
  {
    socks = GetComponentsInChildren<CollectionItem>();
    socksList = new List<CollectionItem>(socks);

    socksList.Sort((a,b) =>
    {
      // The cast assumes that every child item's scriptableObject is a TrinketObject.
      return getSortRank((TrinketObject)a.scriptableObject).CompareTo(getSortRank((TrinketObject)b.scriptableObject));
    });

    for(int a = 0; a < socksList.Count; a ++)
    {
      socksList[a].transform.SetSiblingIndex(a);
    }
  }

  int getSortRank(TrinketObject trinket)
  {
    int specialBonus = trinket.specialObject ? 10 : 0; 

    // A special trinket found in level 2 at sequence position 3 ranks (2 + 10) * 10 + 3 = 123. The
    // same trinket without the special flag ranks 23.
    return ((trinket.foundInLevel + specialBonus) * 10) + trinket.orderInSequence;
  }
}
