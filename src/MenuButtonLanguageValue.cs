/*
 * Language toggle button. OnEnable turns its Toggle on only when the saved settings language
 * equals this button's option, and OnDisable always turns it off.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UnityEngine.UI.Button;

public class MenuButtonLanguageValue : MenuButtonController
{
    public LanguageOption languageOption;
    public Boolean validateTrigger;

    void OnEnable()
    {
        if (GameManager.currentGameSettings.langauge == languageOption)
        {
            this.GetComponent<Toggle>().isOn = true;
        }
        else
        {
            this.GetComponent<Toggle>().isOn = false;
        }
    }

    void OnDisable()
    {
        this.GetComponent<Toggle>().isOn = false;
    }

    public void toggleLanguage(Boolean value)
    {
        // Acts only for a true value while the EventSystem's selected object carries a Toggle.
        // Only then does it switch the game language to this option.
        if (value && EventSystem.current && EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>() != null)
        {
            Debug.Log("Language toggle hit AND set.");

            GameOptionsOperations.changeLanguage(languageOption, true);
        }
    }

    void OnValidate()
    {

    }
}
