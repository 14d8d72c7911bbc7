/*
 * Configures a tutorial room from two properties. Setting the doohickey type shows exactly one of
 * six item objects and refreshes the room's art tiles. Setting the exit type shows the passage or
 * the chute exit. Each setter also copies the value into its serialized inspector field.
 */
using UnityEngine;

public class TutorialRoomController : MonoBehaviour
{
    [SerializeField]
    private DoohickeyType inspectableTutorialRoomDoohickeyType = DoohickeyType.Nothing;

    private DoohickeyType _tutorialRoomDoohickeyType;

    public DoohickeyType tutorialRoomDoohickeyType
    {
        get
        {
            return _tutorialRoomDoohickeyType;
        }
        set
        {
            // All six objects are switched off first so a previous choice never stays visible
            // alongside the new one.
            _tutorialRoomDoohickeyType = value;
            inspectableTutorialRoomDoohickeyType = value;
            nothing.SetActive(false);
            wrench.SetActive(false);
            boots.SetActive(false);
            magnet.SetActive(false);
            key.SetActive(false);
            antigrav.SetActive(false);

            // Satchel shows the antigrav object, and any type without its own branch, such as
            // Nothing, falls through to the nothing object.
            if (_tutorialRoomDoohickeyType == DoohickeyType.Wrench)
            {
                wrench.SetActive(true);
            }
            else if (_tutorialRoomDoohickeyType == DoohickeyType.Boots)
            {
                boots.SetActive(true);
            }
            else if (_tutorialRoomDoohickeyType == DoohickeyType.Magnet)
            {
                magnet.SetActive(true);
            }
            else if (_tutorialRoomDoohickeyType == DoohickeyType.Key)
            {
                key.SetActive(true);
            }
            else if (_tutorialRoomDoohickeyType == DoohickeyType.Satchel)
            {
                antigrav.SetActive(true);
            }
            else
            {
                nothing.SetActive(true);
            }

            // Tiles are looked up again on every set, so the result reflects the active children
            // at that moment; this GetComponentsInChildren overload skips inactive ones.
            artTiles = GetComponentsInChildren<LevelArtController>();
            foreach (LevelArtController tile in artTiles)
            {
                tile.selectAllHandler();
            }
        }
    }
    [SerializeField]
    private TutorialRoomExitType inspectableTutorialRoomExitType = TutorialRoomExitType.Chute;

    public enum TutorialRoomExitType
    {
        Passage,
        Chute
    }

    private TutorialRoomExitType _tutorialRoomExitType;

    public TutorialRoomExitType tutorialRoomExitType
    {
        get
        {
            return _tutorialRoomExitType;
        }
        set
        {
            _tutorialRoomExitType = value;
            inspectableTutorialRoomExitType = value;
            // Both exits go off first; the enum has only these two values, so either named value
            // switches exactly one back on.
            passageExit.SetActive(false);
            chuteExit.SetActive(false);

            if (_tutorialRoomExitType == TutorialRoomExitType.Passage)
            {
                passageExit.SetActive(true);
            }
            else if (_tutorialRoomExitType == TutorialRoomExitType.Chute)
            {
                chuteExit.SetActive(true);
            }
        }
    }

    [Header("Atlas")]

    public GameObject nothing;
    public GameObject wrench;
    public GameObject boots;
    public GameObject magnet;
    public GameObject key;
    public GameObject antigrav;

    public GameObject passageExit;
    public GameObject chuteExit;

    private LevelArtController[] artTiles;

    private void OnValidate()
    {

    }

}
