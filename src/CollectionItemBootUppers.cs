/*
 * Shows this collection slot only when the saved game owns the Boots doohickey, and then marks its
 * CollectionItem collected. The check runs in Start and again on each enable.
 */
using UnityEngine;

public class CollectionItemBootUppers : MonoBehaviour
{
    bool bootsCollected;

    // Start is called before the first frame update
    void Start()
    {
        
        bootsCollected = GameManager.currentGameData.ownedDoohickies.Contains(DoohickeyType.Boots);
        gameObject.SetActive(bootsCollected);


        if (bootsCollected)
        {
            GetComponent<CollectionItem>().collected();
        }

    }


    private void OnEnable()
    {
        bootsCollected = GameManager.currentGameData.ownedDoohickies.Contains(DoohickeyType.Boots);
        gameObject.SetActive(bootsCollected);


        if (bootsCollected)
        {
            GetComponent<CollectionItem>().collected();
        }
    }
}
