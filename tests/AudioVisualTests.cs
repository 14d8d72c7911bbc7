/*
 * Tests for the music controller, effects packages, the effects slider, submarine tilt, level-art
 * baking and quickTween, each building its GameObjects in code and stepping the engine loop rather
 * than loading a scene. The constructor and Dispose reset statics that outlive a test instance:
 * the satchel weight, the current music snapshot, the music singleton and the sub-sprite name
 * table. The helpers build objects inactive, assign every field and activate them only at the end,
 * so components wake with their references already set. Several tests finish by checking that the
 * loop collected no exceptions while they ran.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class AudioVisualTests : GameTest
{
    /// <summary>
    /// Each test starts from an empty satchel, no current snapshot and no music singleton, so a
    /// snapshot check such as the one after the first two seconds of music reflects only the
    /// objects that test built.
    /// </summary>
    public AudioVisualTests()
    {
        GameManager.satchelWeight = SatchelWeight.EMPTY;
        GameManager.currentMusicSnapshot = null;
        MusicController.instance = null;
        // Cleared both here and in Dispose, because levelArtIsBakedAndStarted adds a special
        // geometry entry that would otherwise reach later tests.
        AssetBundle.SubSpriteNames.Clear();
    }

    public override void Dispose()
    {
        AssetBundle.SubSpriteNames.Clear();
        base.Dispose();
    }

    /// <summary>
    /// Adds a new GameObject under parent and returns the single component of type T put on it; the
    /// name lets transform.Find and name-based wiring reach the object.
    /// </summary>
    static T child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Builds a MusicController with all seven snapshots looked up by name on the mixer, six layer
    /// sources m1 to m6 and separate transition and shop sources, each on its own child.
    /// </summary>
    static MusicController music(AudioMixer mixer)
    {
        GameObject go = new GameObject("Music");
        // Kept inactive until every snapshot and source is assigned, so the controller wakes with
        // all of them set rather than null.
        go.SetActive(false);
        MusicController c = go.AddComponent<MusicController>();
        c.audioMixer = mixer;
        c.musicNone = mixer.FindSnapshot("None");
        c.musicNormal = mixer.FindSnapshot("Normal");
        c.musicShop = mixer.FindSnapshot("Shop");
        c.stateMusicDefault = mixer.FindSnapshot("Music Default");
        c.stateMusicPause = mixer.FindSnapshot("Music Pause");
        c.stateSFXDefault = mixer.FindSnapshot("SFX Default");
        c.stateSFXPause = mixer.FindSnapshot("SFX Pause");
        AudioSource[] m = new AudioSource[6];
        // Children are named m1 to m6 to match the field each source goes into on the next line.
        for (int i = 0; i < 6; i++) m[i] = child<AudioSource>(go, "m" + (i + 1));
        (c.m1, c.m2, c.m3, c.m4, c.m5, c.m6) = (m[0], m[1], m[2], m[3], m[4], m[5]);
        c.transitionSFX = child<AudioSource>(go, "Transition");
        c.shopMusic = child<AudioSource>(go, "Shop Music");
        go.SetActive(true);
        return c;
    }

    // The music layer follows the satchel weight, the shop and pause swap snapshots, volumes follow the options.
    [Fact]
    public void musicLayerFollowsTheSatchelAndTheShop()
    {
        AudioMixer mixer = new AudioMixer();
        MusicController c = music(mixer);
        // One step is enough for the controller to start its base layer m1.
        EngineLoop.Step();
        Assert.True(c.m1.isPlaying);
        // After two seconds the normal snapshot is current and only the base layer is audible: m1
        // at volume 1, m4 at 0.
        run(2f);
        Assert.Same(c.musicNormal, GameManager.currentMusicSnapshot);
        Assert.Equal(1f, c.m1.volume);
        Assert.Equal(0f, c.m4.volume);

        // A heavier satchel moves the music up a layer; 2.6 s gives the crossfade time to finish,
        // leaving m4 current at volume 1 and m1 faded to 0 and stopped.
        GameManager.satchelWeight = SatchelWeight.AMPLE;
        run(2.6f);
        Assert.Same(c.m4, c.currentMusicTrack);
        Assert.Equal(1f, c.m4.volume);
        Assert.Equal(0f, c.m1.volume);
        Assert.False(c.m1.isPlaying);

        // Entering the shop swaps the snapshot and starts the shop source within one step; leaving
        // takes longer, so 1.6 s pass before the normal snapshot and a stopped shop source are
        // expected.
        c.inTheShop = true;
        EngineLoop.Step();
        Assert.Same(c.musicShop, GameManager.currentMusicSnapshot);
        Assert.True(c.shopMusic.isPlaying);
        c.inTheShop = false;
        run(1.6f);
        Assert.Same(c.musicNormal, GameManager.currentMusicSnapshot);
        Assert.False(c.shopMusic.isPlaying);

        // Pausing is a static call that sets the mixer's snapshot to the SFX pause state at once,
        // with no step in between.
        MusicController.onPauseMusic(true);
        Assert.Same(c.stateSFXPause, mixer.currentSnapshot);
        // A music volume option of 0 lands on the mixer's musicVolume parameter as -80 dB.
        GameOptionsOperations.changeVolumeMusic(0, false);
        mixer.GetFloat("musicVolume", out float db);
        Assert.Equal(-80f, db);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void pausedOrKilledMusicHoldsItsTrackAndTheSwapperTakesOver()
    {
        MusicController c = music(new AudioMixer());
        // Half a second of play, then a pause: while paused, even the heaviest satchel weight
        // leaves the music on m1.
        run(0.5f);
        MusicController.onPauseMusic(true);
        GameManager.satchelWeight = SatchelWeight.SOO_HVVVVY;
        EngineLoop.Step();
        Assert.Same(c.m1, c.currentMusicTrack);
        MusicController.onPauseMusic(false);
        // Unpaused but killed, two steps later the silent snapshot is current and the track is
        // still m1.
        c.killTheMusic = true;
        EngineLoop.Step(2);
        Assert.Same(c.musicNone, GameManager.currentMusicSnapshot);
        Assert.Same(c.m1, c.currentMusicTrack);

        // The swapper sits on its own object outside the music hierarchy and points at the
        // controller; a 2D collider entering it, here one on an object named Sprocket, starts the
        // swap.
        MusicSwapper swapper = new GameObject("Swap Zone").AddComponent<MusicSwapper>();
        swapper.musicController = c;
        swapper.newMusic = new AudioClip();
        swapper.gameObject.SendMessage("OnTriggerEnter2D", new GameObject("Sprocket").AddComponent<BoxCollider2D>());
        // After the swap the controller is disabled and the new clip is loaded on the last layer,
        // m6, which becomes the current track.
        Assert.False(c.enabled);
        Assert.Same(c.m6, c.currentMusicTrack);
        Assert.Same(swapper.newMusic, c.m6.clip);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Builds an inactive effects package whose particles component holds burst in its instant list
    /// and trail in its duration list; the caller adds any other effect components and then
    /// activates it.
    /// </summary>
    static SFX_PackageController package(string name, out ParticleSystem burst, out ParticleSystem trail)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        SFX_PackageController controller = go.AddComponent<SFX_PackageController>();
        SFX_Particles particles = go.AddComponent<SFX_Particles>();
        burst = child<ParticleSystem>(go, "Burst");
        trail = child<ParticleSystem>(go, "Trail");
        particles.InstantParticles.Add(burst);
        particles.DurationParticles.Add(trail);
        return controller;
    }

    // An effects package plays its particles, shake and wobble at once or while toggled, halts and expires itself.
    [Fact]
    public void effectsPackagePlaysHaltsAndExpires()
    {
        // The shuttle is the target passed to PlayAllInstant; its ObjectShaker and the SizeWobble
        // on its Hull child are where the shake and wobble effects show.
        GameObject shuttle = new GameObject("Shuttle");
        ObjectShaker shaker = shuttle.AddComponent<ObjectShaker>();
        SizeWobble hull = child<SizeWobble>(shuttle, "Hull");
        SFX_PackageController controller = package("[SFX] Launch", out ParticleSystem burst, out ParticleSystem trail);
        SFX_Shake shake = controller.gameObject.AddComponent<SFX_Shake>();
        shake.instantStrength = 0.4f;
        // A flat duration curve at 2 keeps adding trauma while the package is toggled on, while
        // the wobble's flat 0 curve adds nothing in that phase.
        shake.durationStrength = new AnimationCurve(new Keyframe(0, 2f), new Keyframe(1, 2f));
        SFX_Wobble wobble = controller.gameObject.AddComponent<SFX_Wobble>();
        wobble.instantStrength = 0.5f;
        wobble.durationStrength = new AnimationCurve(new Keyframe(0, 0f), new Keyframe(1, 0f));
        controller.gameObject.AddComponent<SFX_Sound>();
        // Auto halt after 1 s ends the toggled phase; auto kill after 3 s removes the package.
        controller.durationAutoHalt = true;
        controller.autoHaltTime = 1f;
        controller.autoKill = true;
        controller.autoKillTime = 3f;
        controller.gameObject.SetActive(true);
        EngineLoop.Step();

        // Instant play emits 10 burst particles and sets trauma to the instant strength 0.4;
        // within 0.2 s the wobble has moved the hull's scale away from one.
        controller.PlayAllInstant(shuttle);
        Assert.Equal(10, burst.particleCount);
        Assert.Equal(0.4f, shaker.trauma, 3);
        run(0.2f);
        Assert.NotEqual(Vector3.one, hull.transform.localScale);

        // Trauma is read before toggling so that the ten steps below can show the duration curve
        // raising it.
        float trauma = shaker.trauma;
        controller.ToggleAll(true);
        Assert.True(trail.isPlaying);
        EngineLoop.Step(10);
        Assert.True(shaker.trauma > trauma);
        // One second after toggling, the auto halt has stopped the trail and cleared the toggle
        // state.
        run(1f);
        Assert.False(trail.isPlaying);
        Assert.False(controller.toggleState);

        // By the auto kill the package has been destroyed, which Unity's overloaded == null
        // reports, while the burst has been detached with an expirer that removes it within 5.1 s
        // more.
        run(1.8f);
        Assert.True(controller == null);
        Assert.Null(burst.transform.parent);
        Assert.NotNull(burst.GetComponent<GameObjectExpirer>());
        run(5.1f);
        Assert.True(burst == null);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aRestingSubmarineStaysLevelWhenItsTiltedSpriteIsOffset()
    {
        GameObject sub = new GameObject("Sub");
        SubmarineTilt tilt = sub.AddComponent<SubmarineTilt>();
        // The tilted sprite transform sits 2 units off the sub's center; once the sub becomes
        // visible, a sub at rest must keep that transform at a z angle of 0.
        tilt.moveTilt = 1f;
        tilt.spriteRenderer = child<SpriteRenderer>(sub, "Hull");
        tilt.tiltedTransform = tilt.spriteRenderer.transform;
        tilt.tiltedTransform.localPosition = new Vector3(2f, 0f);
        EngineLoop.Step(2);
        sub.SendMessage("OnBecameVisible");
        EngineLoop.Step(2);
        Assert.Equal(0f, tilt.tiltedTransform.eulerAngles.z);
    }

    [Fact]
    public void sliderFiresPackagesItsValueCrosses()
    {
        SFXPackageSlider slider = new GameObject("Slider").AddComponent<SFXPackageSlider>();
        SFX_PackageController start = package("Start", out ParticleSystem startBurst, out _);
        SFX_PackageController ramp = package("Ramp", out _, out ParticleSystem rampTrail);
        SFX_PackageController finish = package("Finish", out ParticleSystem finishBurst, out _);
        foreach (SFX_PackageController p in new[] { start, ramp, finish }) p.gameObject.SetActive(true);
        // Thresholds at 0, 0.5 and 1: start and finish burst once when crossed, while ramp plays
        // only while the value is above its threshold, as 0.6 and 0.2 below show.
        slider.sliderPackages.Add(new SliderPackage { package = start, threshold = 0f, isInstant = true });
        slider.sliderPackages.Add(new SliderPackage { package = ramp, threshold = 0.5f, isInstant = false });
        slider.sliderPackages.Add(new SliderPackage { package = finish, threshold = 1f, isInstant = true });

        // Moving to 0.6 crosses 0 and 0.5: start bursts 10 particles and ramp's trail plays, while
        // finish stays at 0.
        slider.SetValue(0.6f);
        Assert.Equal(10, startBurst.particleCount);
        Assert.True(rampTrail.isPlaying);
        Assert.Equal(0, finishBurst.particleCount);
        // While paused, moving to 1 fires nothing, so finish still has no particles.
        slider.Pause();
        slider.SetValue(1f);
        Assert.Equal(0, finishBurst.particleCount);
        slider.Unpause();
        // Dropping to 0.2 stops the ramp, and start's burst count is still 10.
        slider.SetValue(0.2f);
        Assert.False(rampTrail.isPlaying);
        Assert.Equal(10, startBurst.particleCount);
        // Rising to 1 fires finish and restarts the ramp; DeactivateAll then stops the ramp again.
        slider.SetValue(1f);
        Assert.Equal(10, finishBurst.particleCount);
        Assert.True(rampTrail.isPlaying);
        slider.DeactivateAll();
        Assert.False(rampTrail.isPlaying);
    }

    /// <summary>
    /// Sets a non-public instance field by reflection. The declaring type is passed in because a
    /// base class's private fields, such as those of ToggleDeviceController below, are not found
    /// through the derived type; a wrong name returns a null FieldInfo and throws a
    /// NullReferenceException.
    /// </summary>
    static void set(object target, Type type, string field, object value) =>
        type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Creates a child already flagged static, so a test can see which objects the scene build step
    /// unflags.
    /// </summary>
    static GameObject under(GameObject parent, string name)
    {
        GameObject go = new GameObject(name) { isStatic = true };
        go.transform.SetParent(parent.transform);
        return go;
    }

    // The scene build step bakes the level art: static flags, the level's sprites on skinned devices, then dangles and subfloors start.
    [Fact]
    public void levelArtIsBakedAndStarted()
    {
        // Loads the asset bundles, then registers two sub-sprite names for the special geometry
        // sheet, so the trapdoor's pin base can be given the level-4 panel sprite below.
        WidgetSatchelUtilities.loadAssetBundles();
        AssetBundle.SubSpriteNames["SpecialGeometry.png"] = new List<string> { "TrapdoorPanelBase0", "TrapdoorPanelBase4" };
        GameObject level = new GameObject("Level");
        // Inactive so that no component wakes before preprocessScene has run.
        level.SetActive(false);
        // The parents decide the static flag: the platform under Level Geometry and the crate
        // under Foreground Art stay static, while those under Lift and Background Art lose the
        // flag.
        PlatformController fixedPlatform = under(under(level, "Level Geometry"), "Platform").AddComponent<PlatformController>();
        PlatformController liftPlatform = under(under(level, "Lift"), "Platform").AddComponent<PlatformController>();
        LevelArtController crate = under(under(level, "Foreground Art"), "Crate").AddComponent<LevelArtController>();
        LevelArtController pipe = under(under(level, "Background Art"), "Pipe").AddComponent<LevelArtController>();
        SubfloorController subfloor = under(level, "Subfloor").AddComponent<SubfloorController>();

        TrapdoorController trapdoor = under(level, "Trapdoor").AddComponent<TrapdoorController>();
        trapdoor.gameObject.AddComponent<GuidComponent>().serializedGuid = "1b4e28ba-2fa1-11d2-883f-0016d3cca427";
        trapdoor.trigger = under(trapdoor.gameObject, "Trigger");
        trapdoor.trigger.AddComponent<TriggerController>();
        // The trapdoor's private part fields get child objects named after them; pinBase also gets
        // a sprite renderer and a particle system so that its sprite can be set.
        foreach (string part in new[] { "pinBase", "pinStatus", "leftDoor", "rightDoor" }) set(trapdoor, typeof(TrapdoorController), part, under(trapdoor.gameObject, part));
        GameObject pinBase = trapdoor.transform.Find("pinBase").gameObject;
        pinBase.AddComponent<SpriteRenderer>();
        pinBase.AddComponent<ParticleSystem>();
        set(trapdoor, typeof(TrapdoorController), "warning", under(trapdoor.gameObject, "Warning").AddComponent<SpriteRenderer>());
        // The sensor at level 4 controls the trapdoor, with its base-class fields set through
        // ToggleDeviceController; after the build step the trapdoor is at level 4 and shows
        // TrapdoorPanelBase4.
        SensorController sensor = under(level, "Sensor").AddComponent<SensorController>();
        sensor.gameObject.AddComponent<GuidComponent>().serializedGuid = "6fa459ea-ee8a-3ca4-894e-db77e160355e";
        sensor.level = 4;
        sensor.controlledElements.Add(trapdoor);
        set(sensor, typeof(ToggleDeviceController), "controlledObject1", trapdoor);
        set(sensor, typeof(ToggleDeviceController), "controlledObjects", new List<ConsoleControllable>());

        // A three-link rope, each link carrying a body, a hinge and an attach point 0.3 above its
        // center.
        GameObject dangle = under(level, "Dangle");
        dangle.AddComponent<DangleController>();
        dangle.AddComponent<Rope>();
        List<DangleAttatchChecker> links = new List<DangleAttatchChecker>();
        for (int i = 0; i < 3; i++) {
            GameObject link = under(dangle, "Link " + i);
            link.AddComponent<Rigidbody2D>();
            link.AddComponent<HingeJoint2D>();
            DangleAttatchChecker checker = link.AddComponent<DangleAttatchChecker>();
            checker.attachPoint = under(link, "Attach").transform;
            checker.attachPoint.localPosition = new Vector3(0, 0.3f, 0);
            links.Add(checker);
        }

        // The build step runs on the still inactive level, and the asserts after it need nothing
        // awake.
        WidgetSatchelScenePreprocessor.preprocessScene();
        Assert.Equal(4, trapdoor.level);
        Assert.Equal("TrapdoorPanelBase4", pinBase.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(fixedPlatform.gameObject.isStatic);
        Assert.False(liftPlatform.gameObject.isStatic);
        Assert.True(crate.gameObject.isStatic);
        Assert.False(pipe.gameObject.isStatic);

        // Once awake, the static platform, the crate and the subfloor disable themselves; link 1's
        // hinge connects to link 0's body; the distance joints get 0.325 and 0.65; the last link
        // is unconstrained; the trapdoor becomes console controlled.
        level.SetActive(true);
        EngineLoop.Step();
        Assert.False(fixedPlatform.enabled || crate.enabled || subfloor.enabled);
        Assert.Same(links[0].body, links[1].mainJoint.connectedBody);
        Assert.Equal(0.325f, links[1].distanceJoint.distance, 3);
        Assert.Equal(0.65f, links[2].distanceJoint.distance, 3);
        Assert.Equal(RigidbodyConstraints2D.None, links[2].body.constraints);
        Assert.True(trapdoor.consoleControlled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void quickTweenHandsTheTweenedValueBack()
    {
        // Tweens from 0 to 4 over 0.5 s through the callback; after 0.6 s the last value handed
        // back is exactly the end value 4.
        float value = 0f;
        WidgetSatchelUtilities.quickTween(new GameObject("Fader"), 0f, 4f, v => value = v, 0.5f);
        run(0.6f);
        Assert.Equal(4f, value);
    }
}
