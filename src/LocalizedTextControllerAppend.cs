/*
 * Extends the localized text by appending a fixed suffix after the base text has been written. The
 * suffix is separated by a space, except for Japanese phrases. Because the override replaces the
 * handler that the base class subscribes, both the first render and every language change pass
 * through here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LocalizedTextControllerAppend : LocalizedTextController
{
    public string appendCharacter = "";
    public Boolean japanesePhrase = false;
    private String spaceCharacter = " ";

    public override void languageChangeHandler()
    {
        base.languageChangeHandler();
        
        // An empty suffix leaves the base text as written.
        if (appendCharacter == "")
        {
            return;
        }

        // With appendCharacter ":" and text "Name", the result is "Name :" normally, or "Name:"
        // when the language is Japanese and japanesePhrase is set.
        if (Language.languageOption == LanguageOption.Japanese && japanesePhrase)
        {
            spaceCharacter = "";
        }
        else
        {
            spaceCharacter = " ";
        }

        // Appends to the same field that the base text went to.
        if (textField)
        {
            textField.text += spaceCharacter + appendCharacter;
        }
        else if (GetComponentInChildren<TextMeshPro>())
        {
            GetComponentInChildren<TextMeshPro>().text += spaceCharacter + appendCharacter;
        }
        else if (GetComponentInChildren<Text>())
        {
            GetComponentInChildren<Text>().text += spaceCharacter + appendCharacter;
        }
    }
}
