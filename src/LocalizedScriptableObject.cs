/*
 * Base for editor-managed text assets that pull their translations from a Google Sheets worksheet
 * and expose display strings in the current language. An update starts at updateDataButtonHandler,
 * which asks the subclass for its worksheet name and reads the sheet asynchronously.
 * updateDataCallback then stores the sheet in data and calls the subclass's updateData, which may
 * call populateData to fill LocalizedString dictionaries from the row named by id. Separately,
 * each enabled asset subscribes to Language.onLanguageChange, so subclasses refresh their display
 * fields in onLanguageChangeHandler.
 */
using UnityEngine;
using GoogleSheetsToUnity;
using System.IO;
using System.Text.RegularExpressions;

public class LocalizedScriptableObject : ScriptableObject
{
    [HideInInspector]
    public GstuSpreadSheet data;
    public string id;

    protected string assetPath;

    // a reference to this bad boy is stored on widget satchel events for storing methods that should fire when the localized data is updated
    public WidgetSatchelEvent onUpdated;

    [HideInInspector] public string googleSheetID = "YOUR_GOOGLE_SHEET_ID";
    [HideInInspector] public string worksheetName = "";
    public LocalizedScriptableObjectType type;

    [HideInInspector]
    public string displayName;
    [HideInInspector]
    public string displayDescription;

    /// <summary>
    /// Returns the text stored for Language.languageOption. If that key is missing or holds an
    /// empty string, it returns a marker made of "![", Language.getLanguageString's result and "]"
    /// instead.
    /// </summary>
    public string getCurrentLanguageString(LocalizedString _localizedString)
    {
        if (_localizedString.ContainsKey(Language.languageOption) && _localizedString[Language.languageOption] != "")
            return _localizedString[Language.languageOption];
        return "![" + Language.getLanguageString(Language.languageOption) + "]";
    }

    private void OnEnable()
    {
        // Fills the display fields at once, then subscribes so that later language switches
        // refresh them too.
        onLanguageChangeHandler();

        Language.onLanguageChange += onLanguageChangeHandler;
    }

    private void OnDestroy()
    {
        // Unsubscribes so the static event stops calling into this asset after it is destroyed.
        Language.onLanguageChange -= onLanguageChangeHandler;
    }

    public virtual void onLanguageChangeHandler() { }

    /// <summary>
    /// Carries the batch flag from updateDataButtonHandler to updateDataCallback, since the sheet
    /// reader's callback receives only the sheet.
    /// </summary>
    private bool _batchUpdate;

    public void updateDataButtonHandler(bool batchUpdate = false)
    {
        _batchUpdate = batchUpdate;

        // Must come before the search is built, because subclasses supply the worksheet name only
        // through setWorksheetName.
        setWorksheetName();

        SpreadsheetManager.Read(
            new GSTU_Search(googleSheetID, worksheetName),
            updateDataCallback, false);
    }

    public virtual void setWorksheetName() { }

    public void updateDataCallback(GstuSpreadSheet _data)
    {
        data = _data;

        if (updateData(_batchUpdate))
        {
            Debug.Log("PROCESSED and RENAMED: " + id);
        }
        else
        {
            Debug.Log("PROCESSED: " + id);

        }
        // Cleared so that a later single update isn't treated as part of a batch.
        _batchUpdate = false;

        // Listeners run only after data and the subclass's fields have been filled.
        if (onUpdated != null)
            onUpdated();
    }

    public virtual bool updateData(bool batchUpdate = false)
    {
        return false;
    }

    /// <summary>
    /// Sets all ten language keys to empty strings, so each key is present before populateData
    /// overwrites it.
    /// </summary>
    protected void createEmptyData(LocalizedString _localizedString)
    {
        _localizedString[LanguageOption.English] = "";
        _localizedString[LanguageOption.Japanese] = "";
        _localizedString[LanguageOption.French] = "";
        _localizedString[LanguageOption.Spanish] = "";
        _localizedString[LanguageOption.German] = "";
        _localizedString[LanguageOption.Portuguese] = "";
        _localizedString[LanguageOption.Italian] = "";
        _localizedString[LanguageOption.Chinese_simplified] = "";
        _localizedString[LanguageOption.Chinese_traditional] = "";
        _localizedString[LanguageOption.Korean] = "";
    }

    /// <summary>
    /// Fills every language of _localizedString from sheet row _id, which defaults to id. Columns
    /// are named by language plus a suffix: NONE adds nothing, DESCRIPTION adds "Description" and
    /// DESCRIPTION_SECRET adds "DescriptionSecret", for example "frenchDescription". It also
    /// appends the non-Latin characters of five languages to text files.
    /// </summary>
    protected void populateData(LocalizedString _localizedString, LocalizedStringCategory localizedStringCategory = LocalizedStringCategory.NONE, string _id = null)
    {
        // PROCESS: Populating Localized Strings
        createEmptyData(_localizedString);

        if (_id == null)
            _id = id;
        string category = "";
        if (localizedStringCategory == LocalizedStringCategory.DESCRIPTION)
            category = "Description";
        else if (localizedStringCategory == LocalizedStringCategory.DESCRIPTION_SECRET)
            category = "DescriptionSecret";

        // Only these five languages have their characters collected, and the raw cell text is
        // used, before formatText adds any tags.
        collectNonLatinCharacters("english", removeLatinCharacters(data[_id, "english" + category].value));
        collectNonLatinCharacters("japanese", removeLatinCharacters(data[_id, "japanese" + category].value));
        collectNonLatinCharacters("chineseSimplified", removeLatinCharacters(data[_id, "chineseSimplified" + category].value));
        collectNonLatinCharacters("chineseTraditional", removeLatinCharacters(data[_id, "chineseTraditional" + category].value));
        collectNonLatinCharacters("korean", removeLatinCharacters(data[_id, "korean" + category].value));

        _localizedString[LanguageOption.English] = formatText(data[_id, "english" + category].value);
        _localizedString[LanguageOption.Japanese] = formatText(data[_id, "japanese" + category].value);
        _localizedString[LanguageOption.French] = formatText(data[_id, "french" + category].value);
        _localizedString[LanguageOption.Spanish] = formatText(data[_id, "spanish" + category].value);
        _localizedString[LanguageOption.German] = formatText(data[_id, "german" + category].value);
        _localizedString[LanguageOption.Portuguese] = formatText(data[_id, "portuguese" + category].value);
        _localizedString[LanguageOption.Italian] = formatText(data[_id, "italian" + category].value);
        _localizedString[LanguageOption.Chinese_simplified] = formatText(data[_id, "chineseSimplified" + category].value);
        _localizedString[LanguageOption.Chinese_traditional] = formatText(data[_id, "chineseTraditional" + category].value);
        _localizedString[LanguageOption.Korean] = formatText(data[_id, "korean" + category].value);
    }

    public void collectNonLatinCharacters(string languageOptionString, string localizedString)
    {
        // Appends rather than overwrites, so characters build up across assets and runs until
        // clearTextFile empties the files.
        File.AppendAllText(Application.dataPath + "/Editor Data/" + languageOptionString + ".txt", localizedString);
    }

    /// <summary>
    /// Empties the five collection files that collectNonLatinCharacters appends to.
    /// </summary>
    public void clearTextFile()
    {
        File.WriteAllText(Application.dataPath + "/Editor Data/" + "english" + ".txt", "");
        File.WriteAllText(Application.dataPath + "/Editor Data/" + "japanese" + ".txt", "");
        File.WriteAllText(Application.dataPath + "/Editor Data/" + "chineseSimplified" + ".txt", "");
        File.WriteAllText(Application.dataPath + "/Editor Data/" + "chineseTraditional" + ".txt", "");
        File.WriteAllText(Application.dataPath + "/Editor Data/" + "korean" + ".txt", "");
    }

    /// <summary>
    /// Turns sheet markup into rich-text tags: paired "~" become size 25, paired "$" become bold
    /// and paired "*" become color #7E4949. Each "^" becomes a line break, and each double line
    /// break is wrapped in size 22. Empty text is returned unchanged.
    /// </summary>
    protected string formatText(string text)
    {
        if (text.Length > 0)
        {
            // this protocol is to wrap a section of text with size 25
            string printerText = "~";
            // Counts the markers from the length lost when they are removed. Each loop pass
            // replaces the first remaining marker with an opening tag and the next one with a
            // closing tag. For example, "a~b~c" has 2 markers, needs one pass and gives
            // "a<size=25>b</size>c"; with an odd count, the last marker stays as a literal "~".
            int markerCount = text.Length - text.Replace(printerText, "").Length;

            Regex pattern = new Regex(Regex.Escape(printerText));
            for (int i = 0; i < markerCount / 2; i++)
            {
                text = pattern.Replace(text, "<size=25>", 1);
                text = pattern.Replace(text, "</size>", 1);
            }

            // this protocol is to wrap a section of text with bold
            printerText = "$";
            markerCount = text.Length - text.Replace(printerText, "").Length;

            pattern = new Regex(Regex.Escape(printerText));
            for (int i = 0; i < markerCount / 2; i++)
            {
                text = pattern.Replace(text, "<b>", 1);
                text = pattern.Replace(text, "</b>", 1);
            }

            // this protocol is to wrap a section of text with a special color
            printerText = "*";
            markerCount = text.Length - text.Replace(printerText, "").Length;

            pattern = new Regex(Regex.Escape(printerText));
            for (int i = 0; i < markerCount / 2; i++)
            {
                text = pattern.Replace(text, "<color=#7E4949>", 1);
                text = pattern.Replace(text, "</color>", 1);
            }

            // "^" is replaced before the double-break wrapping, so "^^" also ends up wrapped in
            // size 22.
            text = text.Replace("^", "\n");
            text = text.Replace("\n\n", "<size=22>\n\n</size>");
        }

        return text;
    }

    /// <summary>
    /// Returns displayName with each line break replaced by a space, or by nothing when the game
    /// settings' language is Japanese.
    /// </summary>
    public string displayNameWithoutLineBreaks()
    {
        string returnString = displayName;
        string charString = GameManager.currentGameSettings.langauge == LanguageOption.Japanese ? "" : " ";

        return returnString.Replace("\n", charString);
    }

    /// <summary>
    /// Strips whitespace, characters in the regex range A-z, digits and the listed punctuation,
    /// leaving the characters that are written to the collection files. Empty text is returned as
    /// is.
    /// </summary>
    protected string removeLatinCharacters(string text)
    {
        if (text.Length > 0)
            return Regex.Replace(text, @"\s|[A-z]|[0-9]|!|\'|\(|\)|\[|\]|\.|,|\+|\^|\*|\?", "");

        return text;
    }
}
