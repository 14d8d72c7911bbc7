/*
 * Writes a LocalizedStringObject's current display string into a text component on this object or
 * its children, and writes it again on each language change. It tries TextMeshProUGUI first, then
 * a world-space TextMeshPro, then a legacy UI Text, and writes only to the first one it finds.
 * Subclasses override languageChangeHandler and reuse the protected textField.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LocalizedTextController : MonoBehaviour
{
    public LocalizedStringObject localizedStringObject;

    public Boolean changeGameObjectNameToMatchString = false;

    protected TextMeshProUGUI textField;

    void Awake()
    {
        textField = GetComponentInChildren<TextMeshProUGUI>();
    }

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

    public virtual void languageChangeHandler()
    {
        if (changeGameObjectNameToMatchString && localizedStringObject)
        {
            // The object name always comes from the English string, whatever the current language
            // is.
            gameObject.name = localizedStringObject.localizedString[LanguageOption.English];
        }

        // Retries the lookup in case no TextMeshProUGUI child existed when Awake ran.
        if (gameObject && !textField)
        {
            textField = GetComponentInChildren<TextMeshProUGUI>();
        }

        if (textField && localizedStringObject)
        {
            // Only this branch refreshes the string object before reading displayString; the
            // TextMeshPro and Text branches read the value as it is.
            localizedStringObject.onLanguageChangeHandler();
            textField.text = localizedStringObject.displayString;
        }
        else if (GetComponentInChildren<TextMeshPro>() && localizedStringObject)
        {
            GetComponentInChildren<TextMeshPro>().text = localizedStringObject.displayString;
        }
        else if (GetComponentInChildren<Text>() && localizedStringObject)
        {
            GetComponentInChildren<Text>().text = localizedStringObject.displayString;
        }
    }
}
