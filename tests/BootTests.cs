/*
 * Tests the boot path: the splash screen reads the options and save files, sets mixer volumes,
 * starts its sound and animation, and hands over to the title scene; reading options with no file
 * on disk writes the defaults back out.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void splashReadsOptionsAndSavesThenOpensTheTitle()
    {
        // An options file with master setting 3 is written before the splash wakes, after which
        // the mixer reads -15 dB master and 0 dB SFX.
        File.WriteAllText(Application.persistentDataPath + "/options.json", JsonUtility.ToJson(new GameOptions { volumeMasterSetter = 3 }));
        GameObject splash = new GameObject("SplashScreen");
        splash.SetActive(false);
        SplashScreenController controller = splash.AddComponent<SplashScreenController>();
        controller.animator = splash.AddComponent<Animator>();
        controller.audioSource = splash.AddComponent<AudioSource>();
        controller.audioMixer = new AudioMixer();
        splash.SetActive(true);

        controller.audioMixer.GetFloat("masterVolume", out float master);
        controller.audioMixer.GetFloat("sfxVolume", out float sfx);
        Assert.Equal(-15f, master);
        Assert.Equal(0f, sfx);
        // Save data is loaded during the wake: four slots, with slot C holding seven entries.
        Assert.Equal(4, SaveOperations.gameDatas.Count);
        Assert.Equal(7, SaveOperations.gameDatas[GameDataSlot.C].Count);

        // The sound is silent on the first frame and playing after 0.3 s, by which point the
        // animator state is set and the art bundle is loaded.
        EngineLoop.Step();
        Assert.False(controller.audioSource.isPlaying);
        run(0.3f);
        Assert.True(controller.audioSource.isPlaying);
        Assert.True(controller.animator.GetCurrentAnimatorStateInfo(0).IsName("BrariZo"));
        Assert.NotNull(WidgetSatchelUtilities.assetBundleArt);

        // The scene change needs two steps before titleScreen is the active scene.
        splash.SendMessage("transitionToTitleScreen");
        EngineLoop.Step(2);
        Assert.Equal("titleScreen", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void missingOptionsFileIsWrittenWithTheDefaults()
    {
        // Reading with no file written beforehand creates one; the defaults read back are master
        // 6, resolution 4 and rumble on.
        GameOptionsOperations.readFromDisk();

        GameOptions written = JsonUtility.FromJson<GameOptions>(File.ReadAllText(Application.persistentDataPath + "/options.json"));
        Assert.Equal(6, written.volumeMaster);
        Assert.Equal(4, written.resolution);
        Assert.True(written.useRumble);
    }
}
