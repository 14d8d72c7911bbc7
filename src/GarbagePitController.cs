/*
 * During preprocessing, switches both normal gear objects on and both trio gear objects off.
 */
using UnityEngine;

public class GarbagePitController : MonoBehaviour, IWidgetSatchelPreprocessable
{
    public GameObject gear1sNormal;
    public GameObject gear2sNormal;
    public GameObject gear1sTrio;
    public GameObject gear2sTrio;

    public void preprocessHandler()
    {
        gear1sNormal.SetActive(true);
        gear2sNormal.SetActive(true);
        gear1sTrio.SetActive(false);
        gear2sTrio.SetActive(false);
    }
}
