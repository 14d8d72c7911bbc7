/*
 * Joins several localized strings into one TextMeshPro text, separated by a divider, and rebuilds
 * it on every language change. Start renders once and then subscribes. OnDestroy unsubscribes so
 * the static delegate stops calling a destroyed component.
 */
using System;
using UnityEngine;
using TMPro;

public class LocalizedCreditController : MonoBehaviour
{
    public LocalizedStringObject[] credits;
    public Boolean changeGameObjectNameToMatchString = false;

    protected TextMeshProUGUI textField;
    public string dividerCharacter;

    void Start()
    {
        languageChangeHandler();
        Language.onLanguageChange += languageChangeHandler;
    }

    void OnDestroy()
    {
        Language.onLanguageChange -= languageChangeHandler;
    }

    void OnValidate()
    {
    }

    /// <summary>
    /// Each credit is refreshed for the current language before its displayString is read. With
    /// credits A and B and divider "|", the text becomes "A | B". An empty credits array leaves the
    /// text untouched.
    /// </summary>
    public virtual void languageChangeHandler()
    {
        if (changeGameObjectNameToMatchString)
        {
            gameObject.name = "Credit";
        }

        if (!textField)
        {
            textField = GetComponentInChildren<TextMeshProUGUI>();
        }

        if (textField && credits.Length > 0)
        {
            textField.text = "";

            for (int i = 0; i < credits.Length; i++)
            {
                var credit = credits[i];
                credit.onLanguageChangeHandler();

                textField.text += (i > 0 ? (" " + dividerCharacter + " ") : "") + credit.displayString;
            }
        }
    }
}
