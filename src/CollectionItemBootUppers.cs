using UnityEngine;

/// <summary>
/// Shows the boots cell only while Boots is in ownedDoohickies, marking it collected when shown.
/// </summary>
public class CollectionItemBootUppers : MonoBehaviour
{
    bool bootsBollected;

    // Start is called before the first frame update
    void Start()
    {
        
        // Needs currentGameData to be set; unlike CollectionItem, this code does not check for
        // null.
        bootsBollected = GameManager.currentGameData.ownedDoohickies.Contains(DoohickeyType.Boots);
        // Deactivating here means OnEnable runs again the next time the object is turned on, so
        // the check repeats.
        gameObject.SetActive(bootsBollected);


        if (bootsBollected)
        {
            GetComponent<CollectionItem>().collected();
        }

    }


    private void OnEnable()
    {
        bootsBollected = GameManager.currentGameData.ownedDoohickies.Contains(DoohickeyType.Boots);
        gameObject.SetActive(bootsBollected);


        if (bootsBollected)
        {
            GetComponent<CollectionItem>().collected();
        }
    }
}
