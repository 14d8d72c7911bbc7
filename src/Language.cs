/*
 * Holds the current language as static state and announces changes through a static delegate that
 * the localized components subscribe to. Setting languageOption stores the value first and then
 * invokes onLanguageChange synchronously, so handlers read the new value through the getter. Two
 * lookup helpers turn a LanguageOption into its display name and an IETF language tag into a
 * LanguageOption, and both fall back to English on anything unmatched.
 */
using System;
using UnityEngine;

public class Language
{
    /// <summary>
    /// Backing field; it holds the enum's default value until it is first assigned.
    /// </summary>
    private static LanguageOption _languageOption;
    public delegate void OnLanguageChange();
    /// <summary>
    /// Multicast delegate: components add and remove handlers with += and -=, and it is null when
    /// nothing is subscribed.
    /// </summary>
    public static OnLanguageChange onLanguageChange;
    /// <summary>
    /// Display names written in each language's own script, returned by getLanguageString.
    /// </summary>
    public const string English = "English";
    public const string Japanese = "日本語";
    public const string French = "Français";
    public const string Spanish = "Español";
    public const string German = "Deutsch";
    public const string Portuguese = "Português";
    public const string Italian = "Italiana";
    public const string Chinese_simplified = "中文 (简)";
    public const string Chinese_traditional = "中文 (傳統)";
    public const string Korean = "한국어";

    public static LanguageOption languageOption
    {
        get { return _languageOption; }
        set
        {
            // Nothing compares against the old value, so assigning the same language again still
            // fires the event.
            _languageOption = value;

            // The null check is needed because invoking a delegate with no subscribers throws.
            if (onLanguageChange != null)
            {
                onLanguageChange();
            }
        }
    }

    /// <summary>
    /// Any LanguageOption without a branch here yields the English name.
    /// </summary>
    public static string getLanguageString(LanguageOption languageOption)
    {
        if (languageOption == LanguageOption.English)
        {
            return English;
        }
        else if (languageOption == LanguageOption.Japanese)
        {
            return Japanese;
        }
        else if (languageOption == LanguageOption.French)
        {
            return French;
        }
        else if (languageOption == LanguageOption.Spanish)
        {
            return Spanish;
        }
        else if (languageOption == LanguageOption.German)
        {
            return German;
        }
        else if (languageOption == LanguageOption.Portuguese)
        {
            return Portuguese;
        }
        else if (languageOption == LanguageOption.Italian)
        {
            return Italian;
        }
        else if (languageOption == LanguageOption.Chinese_simplified)
        {
            return Chinese_simplified;
        }
        else if (languageOption == LanguageOption.Chinese_traditional)
        {
            return Chinese_traditional;
        }
        else if (languageOption == LanguageOption.Korean)
        {
            return Korean;
        }
        else {
            return English;
        }
    }

    /// <summary>
    /// Tags must match exactly and case-sensitively, so "en" or "ja-JP" falls through to English.
    /// Dutch and Russian ("nl", "ru") also map to English, and both "zh-CN" and "zh-Hans" give
    /// Chinese_simplified.
    /// </summary>
    public static LanguageOption getLanguageOptionFromIETFCode(String ietfCode)
    {
        switch (ietfCode)
        {
            case "ja":
                return LanguageOption.Japanese;
            case "en-US":
                return LanguageOption.English;
            case "fr":
                return LanguageOption.French;
            case "de":
                return LanguageOption.German;
            case "it":
                return LanguageOption.Italian;
            case "es":
                return LanguageOption.Spanish;
            case "zh-CN":
                return LanguageOption.Chinese_simplified;
            case "ko":
                return LanguageOption.Korean;
            case "nl":
                return LanguageOption.English;
            case "pt":
                return LanguageOption.Portuguese;
            case "ru":
                return LanguageOption.English;
            case "zh-TW":
                return LanguageOption.Chinese_traditional;
            case "en-GB":
                return LanguageOption.English;
            case "fr-CA":
                return LanguageOption.French;
            case "es-419":
                return LanguageOption.Spanish;
            case "zh-Hans":
                return LanguageOption.Chinese_simplified;
            case "zh-Hant":
                return LanguageOption.Chinese_traditional;
            default:
                return LanguageOption.English;
        }
    }
}
