/*
 * Component with a LanguageOption field whose initial value is copied from the current global
 * language.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageChanger : MonoBehaviour
{
    public LanguageOption languageOption = Language.languageOption;
}
