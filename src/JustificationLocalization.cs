/*
 * Switches a text field between a Japanese layout (left alignment, tighter character spacing, a
 * left margin and alternate object positions) and a centered default layout. The layout is applied
 * once at start and again on every language change event.
 */
using UnityEngine;
using TMPro;
public class JustificationLocalization : MonoBehaviour
{
    public TMP_Text textField;
    //Cannot have two justifications at the same time without odd alignment, ergo manipulate the character spacing
    public float japaneseCharacterSpacing = -5f;
    public float japaneseLeftMargin = 1.31f;
    [Header("Optional objects to adjust")]
    public GameObject[] objectsToMove;
    /// <summary>
    /// Read with the same index as objectsToMove, so this array and the Japanese one must each be
    /// at least as long as objectsToMove.
    /// </summary>
    public Vector3[] originalPositionOfObject;
    public Vector3[] japanesePositionOfObject;
    /// <summary>
    /// Subscribing in Awake and unsubscribing in OnDestroy stops a destroyed component from getting
    /// language changes.
    /// </summary>
    private void Awake()
    {
        Language.onLanguageChange += checkAlignment;
    }
    private void OnDestroy()
    {
        Language.onLanguageChange -= checkAlignment;
    }
    void Start()
    {
        checkAlignment();
    }
    void checkAlignment()
    {
        if (GameManager.currentGameSettings.langauge == LanguageOption.Japanese)
        {
            textField.alignment = TextAlignmentOptions.Left;
            textField.characterSpacing = japaneseCharacterSpacing;
            textField.margin = new Vector4(japaneseLeftMargin, 0, 0, 0);
            for (int i = 0; i < objectsToMove.Length; i++)
            {
                objectsToMove[i].transform.position = japanesePositionOfObject[i];
            }
        }
        else
        {
            textField.alignment = TextAlignmentOptions.Center;
            textField.characterSpacing = 0;
            // Zeroing every side clears the Japanese left margin when switching back.
            textField.margin = Vector4.zero;
            for (int i = 0; i < objectsToMove.Length; i++)
            {
                objectsToMove[i].transform.position = originalPositionOfObject[i];
            }
        }
    }
}
