/*
 * Checks that option changes survive a write to the options file and a fresh read, and that a
 * resolution taller than the display is refused.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsFileTests : GameTest
{
    [Fact]
    public void changesRoundTripThroughTheOptionsFile()
    {
        GameOptionsOperations.readFromDisk();
        GameOptionsOperations.changeVolumeMusic(2);
        GameOptionsOperations.changeFullscreen(false);
        GameOptionsOperations.changeLanguage(LanguageOption.Japanese);
        // This change alone is not written, so after the read the quality level is not the 0 just
        // set; each earlier change reaches the file when made.
        GameOptionsOperations.changeQuality(0, writeToDiskImmediately: false);

        // Clearing the settings makes readFromDisk rebuild them from the file; music volume 2
        // reads back as -20 dB and the screen leaves fullscreen.
        GameManager.currentGameSettings = null;
        GameOptionsOperations.readFromDisk();
        Assert.Equal(2, GameManager.currentGameSettings.volumeMusic);
        Assert.Equal(-20f, GameManager.currentGameSettings.volumeMusic_db);
        Assert.False(GameManager.currentGameSettings.fullscreen);
        Assert.False(Screen.fullScreen);
        Assert.Equal(LanguageOption.Japanese, Language.languageOption);
        Assert.NotEqual(0, GameManager.currentGameSettings.qualityLevel);
    }

    [Fact]
    public void aResolutionTallerThanTheDisplayIsRefused()
    {
        GameOptionsOperations.readFromDisk();
        int before = GameManager.currentGameSettings.resolution;
        // Resolution 6 is refused and leaves the setting as it was; resolution 2 is applied and
        // sets the screen height to 720.
        Assert.False(GameOptionsOperations.changeResolution(6));
        Assert.Equal(before, GameManager.currentGameSettings.resolution);
        Assert.True(GameOptionsOperations.changeResolution(2));
        Assert.Equal(720, Screen.height);
    }
}
