/*
 * Tests that choosing a language updates each localized piece of a scene, and that the sheet
 * update fills string assets from a CSV sheet. Each piece shows its string in the chosen language,
 * or a marker naming the language when that string is missing. The constructor and Dispose set and
 * clear static language and sheet settings around each test. Scenes are built under an inactive
 * root, with strings made by the strings helper and parts by child, then woken with one engine
 * step. After that, each language change is checked through the visible text, alignment, active
 * objects and positions.
 */
using System.IO;
using GoogleSheetsToUnity;
using TMPro;
using UnityEngine;
using Xunit;

public class LocalizationTests : GameTest
{
    /// <summary>
    /// Folder under the Unity data path that holds one text file per language after a sheet update;
    /// the update test reads japanese.txt, korean.txt and english.txt from it.
    /// </summary>
    readonly string editorData = Application.dataPath + "/Editor Data";

    /// <summary>
    /// Each test starts in English, with no language-change listeners left from an earlier test,
    /// and with the sheet manager reading from this test's data folder.
    /// </summary>
    public LocalizationTests()
    {
        Language.onLanguageChange = null;
        Language.languageOption = LanguageOption.English;
        SpreadsheetManager.RootFolder = dataFolder;
    }

    public override void Dispose()
    {
        // The sheet folder is cleared before the base disposal, so later code does not read this
        // test's files.
        SpreadsheetManager.RootFolder = null;
        base.Dispose();
    }

    /// <summary>
    /// A string asset with the English text and, when given, the Japanese text; a language left
    /// unset counts as missing and shows the marker.
    /// </summary>
    static LocalizedStringObject strings(string english, string japanese = null)
    {
        return InputTests.asset<LocalizedStringObject>(o => {
            o.localizedString = new LocalizedString { [LanguageOption.English] = english };
            if (japanese != null) o.localizedString[LanguageOption.Japanese] = japanese;
        });
    }

    /// <summary>
    /// A new object with the given name under the parent, carrying a fresh component of type T.
    /// </summary>
    static T child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    // Choosing a language shows every localized piece of a scene in it, or the missing marker.
    [Fact]
    public void chosenLanguageReachesEveryLocalizedPiece()
    {
        GameObject root = new GameObject("Options");
        // Built inactive so no component wakes before its fields are set; activating the root and
        // stepping once at the end of setup runs the first frame.
        root.SetActive(false);
        LocalizedTextControllerAppend volume = child<LocalizedTextControllerAppend>(root, "Volume");
        volume.localizedStringObject = strings("Volume", "音量");
        // Volume puts its append character after a space in English, but as a Japanese phrase it
        // follows the Japanese text directly: "Volume :" against "音量:".
        volume.appendCharacter = ":";
        volume.japanesePhrase = true;
        TextMeshProUGUI volumeText = child<TextMeshProUGUI>(volume.gameObject, "Text");
        LocalizedTextControllerAppend exit = child<LocalizedTextControllerAppend>(root, "Exit");
        exit.localizedStringObject = strings("Exit");
        exit.appendCharacter = ">";
        TextMeshPro exitSign = child<TextMeshPro>(exit.gameObject, "Sign");
        LocalizedTextController back = child<LocalizedTextController>(root, "Back");
        back.localizedStringObject = strings("Back");
        TextMeshProUGUI backText = child<TextMeshProUGUI>(back.gameObject, "Text");
        LocalizedObjectController logos = child<LocalizedObjectController>(root, "Logo");
        GameObject englishLogo = new GameObject("EN"), japaneseLogo = new GameObject("JA");
        // The logo table is a non-public field, so it is set by reflection.
        typeof(LocalizedObjectController).GetField("localizedGameObjects", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(logos, new LocalizedObjectController.LocalizedGameObjects { [LanguageOption.English] = englishLogo, [LanguageOption.Japanese] = japaneseLogo });
        // Justification follows the language: centred text in English, left-aligned in Japanese,
        // where the English logo also moves from x 1 to x 2.
        JustificationLocalization justify = child<JustificationLocalization>(root, "Body");
        justify.textField = backText;
        justify.objectsToMove = new[] { englishLogo };
        justify.originalPositionOfObject = new[] { new Vector3(1, 0, 0) };
        justify.japanesePositionOfObject = new[] { new Vector3(2, 0, 0) };
        JapaneseCloseParenthesisChecker note = child<JapaneseCloseParenthesisChecker>(root, "Note");
        note.textField = child<TextMeshProUGUI>(note.gameObject, "Text");
        // The checker gets text wrapped in full-width parentheses, and the test expects a text box
        // width of 320 after the first frame.
        note.textField.text = "（大）";
        root.SetActive(true);
        EngineLoop.Step();
        Assert.Equal(320f, note.textField.rectTransform.sizeDelta.x);
        Assert.Equal("Volume :", volumeText.text);
        Assert.Equal("Exit >", exitSign.text);
        Assert.Equal("Back", backText.text);
        Assert.False(japaneseLogo.activeSelf);
        Assert.Equal(TextAlignmentOptions.Center, backText.alignment);

        // Japanese has a string only for Volume, so Back shows the marker with the language's own
        // name, "![日本語]".
        GameOptionsOperations.changeLanguage(LanguageOption.Japanese, false);
        Assert.Equal("音量:", volumeText.text);
        Assert.Equal("![日本語]", backText.text);
        Assert.True(japaneseLogo.activeSelf);
        Assert.False(englishLogo.activeSelf);
        Assert.Equal(TextAlignmentOptions.Left, backText.alignment);
        Assert.Equal(2f, englishLogo.transform.position.x);

        // Korean has no strings and no logo: the English logo is shown again, and the marker keeps
        // the spaced append form, giving "![한국어] :".
        GameOptionsOperations.changeLanguage(LanguageOption.Korean, false);
        Assert.True(englishLogo.activeSelf);
        Assert.Equal("![한국어] :", volumeText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The editor's update button fills the strings from the sheet and collects the non-Latin characters per language.
    [Fact]
    public void updateButtonFillsTheStringsFromTheSheet()
    {
        // The sheet is read as Strings.csv in a folder named by the sheet id under the data
        // folder.
        Directory.CreateDirectory(Path.Combine(dataFolder, "YOUR_GOOGLE_SHEET_ID"));
        // Markers pair up: $..$ becomes bold, ^ a line break, *..* a colour tag and ~..~ a size-25
        // tag; the row has no German column.
        File.WriteAllText(Path.Combine(dataFolder, "YOUR_GOOGLE_SHEET_ID", "Strings.csv"),
            "id,english,japanese,french,korean\nVOLUME,\"Set the $Volume$^now\",*音量*,~Son~,음량\n");
        LocalizedStringObject volume = strings("");
        volume.clearTextFile();
        volume.id = "VOLUME";
        int updates = 0;
        // Counts onUpdated calls; a single update must raise it exactly once.
        volume.onUpdated += () => updates++;

        volume.updateDataButtonHandler();
        Assert.Equal(1, updates);
        Assert.Equal("Set the <b>Volume</b>\nnow", volume.localizedString[LanguageOption.English]);
        Assert.Equal("<color=#7E4949>音量</color>", volume.localizedString[LanguageOption.Japanese]);
        Assert.Equal("<size=25>Son</size>", volume.localizedString[LanguageOption.French]);
        // With no German column the string is empty, and an empty string shows as the marker once
        // German is chosen.
        Assert.Equal("", volume.localizedString[LanguageOption.German]);
        Assert.Equal("音量", File.ReadAllText(editorData + "/japanese.txt"));
        Assert.Equal("음량", File.ReadAllText(editorData + "/korean.txt"));
        // The English file is expected to hold the two $ markers, while the Japanese and Korean
        // files hold that row's characters.
        Assert.Equal("$$", File.ReadAllText(editorData + "/english.txt"));

        GameOptionsOperations.changeLanguage(LanguageOption.German, false);
        Assert.Equal("![Deutsch]", volume.displayString);
    }

    [Fact]
    public void sheetMarkupPairsInOrderAndAMissingRowShowsTheMarker()
    {
        Directory.CreateDirectory(Path.Combine(dataFolder, "YOUR_GOOGLE_SHEET_ID"));
        // Here ~ and * each appear once and stay as they are, since only a marker with a partner
        // is replaced; the doubled ^^ becomes two line breaks wrapped in a size-22 tag.
        File.WriteAllText(Path.Combine(dataFolder, "YOUR_GOOGLE_SHEET_ID", "Strings.csv"),
            "id,english,japanese\nHINT,\"one~two^^three*\",\n");
        // A button prompt fills its localizedName from the same sheet, keyed by its id.
        ButtonPromptObject hint = InputTests.asset<ButtonPromptObject>(o => { o.id = "HINT"; o.localizedName = new LocalizedString(); });
        LocalizedStringObject lost = strings("");
        // An id with no row in the sheet leaves every language missing.
        lost.id = "NOT IN THE SHEET";

        hint.updateDataButtonHandler();
        lost.updateDataButtonHandler();
        Assert.Equal("one~two<size=22>\n\n</size>three*", hint.localizedName[LanguageOption.English]);
        // Display values are read after a language change.
        GameOptionsOperations.changeLanguage(LanguageOption.English, false);
        Assert.Equal("one~two<size=22>\n\n</size>three*", hint.displayName);
        Assert.Equal("![English]", lost.displayString);
        GameOptionsOperations.changeLanguage(LanguageOption.Japanese, false);
        // The HINT row's Japanese cell is empty, so Japanese shows the marker.
        Assert.Equal("![日本語]", hint.displayName);
    }
}
