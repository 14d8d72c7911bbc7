/*
 * Holds inspector toggles for awarding items at start or during play, and for overriding a widget
 * count from 0 to 100. Start is empty, so nothing in this component reads these toggles.
 */
using UnityEngine;
using BrariZo;

public class ManagerTestScript : MonoBehaviour {
    [Header("Editor")]
    public bool awardWrenchOnStart;
    public bool awardAntigravOnStart;
    public bool awardBootsOnStart;
    public bool awardKeyOnStart;
    public bool awardMagnetOnStart;

    [Header("Play")]
    public bool awardWrench;
    public bool awardAntigrav;
    public bool awardBoots;
    public bool awardKey;
    public bool awardMagnet;

    [Header("Widgets")]
    public bool overrideWidgets;
    [Range(0, 100)]
    public int widgetOverride = new int();

    void Start() {
    }
}
