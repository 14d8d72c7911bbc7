/*
 * Once at start, sets the text field's width to 320 if its text ends in a full-width closing
 * parenthesis, otherwise to 290.
 */
using UnityEngine;
using TMPro;
public class JapaneseCloseParenthesisChecker : MonoBehaviour
{
    public TextMeshProUGUI textField;
    void Start()
    {
        // The length check comes first so that empty text never reaches Substring with a negative
        // start.
        if (textField.text.Length > 0 && textField.text.Substring(textField.text.Length - 1, 1) == "）")
        {

            
#pragma warning disable 618
            textField.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 320);
#pragma warning restore 618
        }
        else
        {
#pragma warning disable 618
            textField.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 290);
#pragma warning restore 618
        }
    }
}
