/*
 * Stores player settings for audio, display, input and language. Each volume is kept as a step
 * from 0 to 6, and its decibel value is derived only when the step is written through the matching
 * Setter property. The same pattern maps the resolution index to a WidgetSatchelScreenResolution.
 * The constructor writes its defaults through those setters so the derived values get filled in,
 * and it picks the last entry of QualitySettings.names as the quality level.
 */
using UnityEngine;

using UnityEngine.Audio;

using Rewired;

[System.Serializable]
public class GameOptions
{
    public int volumeMaster;
    public float volumeMaster_db {
        get;
        private set;
    }
    /// <summary>
    /// Maps steps 0..6 to -80, -30, -20, -15, -10, -5 and 0 dB, so step 3 gives -15. Any other
    /// value is stored in volumeMaster but leaves volumeMaster_db as it was. Assigning volumeMaster
    /// directly skips the mapping entirely.
    /// </summary>
    public int volumeMasterSetter {
        set {
            this.volumeMaster = value;
            if (value == 0)
                this.volumeMaster_db = -80;
            else if (value == 1)
                this.volumeMaster_db = -30;
            else if (value == 2)
                this.volumeMaster_db = -20;
            else if (value == 3)
                this.volumeMaster_db = -15;
            else if (value == 4)
                this.volumeMaster_db = -10;
            else if (value == 5)
                this.volumeMaster_db = -5;
            else if (value == 6)
                this.volumeMaster_db = 0;
        }
    }
    public int volumeMusic;
    public float volumeMusic_db {
        get;
        private set;
    }
    /// <summary>
    /// Uses the same step-to-decibel table as volumeMasterSetter, for the music level.
    /// </summary>
    public int volumeMusicSetter {
        set {
            this.volumeMusic = value;
            if (value == 0)
                this.volumeMusic_db = -80;
            else if (value == 1)
                this.volumeMusic_db = -30;
            else if (value == 2)
                this.volumeMusic_db = -20;
            else if (value == 3)
                this.volumeMusic_db = -15;
            else if (value == 4)
                this.volumeMusic_db = -10;
            else if (value == 5)
                this.volumeMusic_db = -5;
            else if (value == 6)
                this.volumeMusic_db = 0;
        }
    }
    public int volumeSFX;
    public float volumeSFX_db {
        get;
        private set;
    }
    /// <summary>
    /// Uses the same step-to-decibel table as volumeMasterSetter, for sound effects.
    /// </summary>
    public int volumeSFXSetter {
        set {
            this.volumeSFX = value;
            if (value == 0)
                this.volumeSFX_db = -80;
            else if (value == 1)
                this.volumeSFX_db = -30;
            else if (value == 2)
                this.volumeSFX_db = -20;
            else if (value == 3)
                this.volumeSFX_db = -15;
            else if (value == 4)
                this.volumeSFX_db = -10;
            else if (value == 5)
                this.volumeSFX_db = -5;
            else if (value == 6)
                this.volumeSFX_db = 0;
        }            
    }

    public AudioSpeakerMode channels = AudioSpeakerMode.Stereo;

    public bool fullscreen;

    public int resolution;
    public WidgetSatchelScreenResolution resolutionValue {
        get;
        private set;
    }
    /// <summary>
    /// Maps index 0..6 to SD through UHD in order; 4, the constructor default, gives FHD. Other
    /// indices change resolution but not resolutionValue.
    /// </summary>
    public int resolutionSetter {
        set {
            this.resolution = value;
            if (value == 0)
                this.resolutionValue = WidgetSatchelScreenResolution.SD;
            else if (value == 1)
                this.resolutionValue = WidgetSatchelScreenResolution.qHD;
            else if (value == 2)
                this.resolutionValue = WidgetSatchelScreenResolution.HD;
            else if (value == 3)
                this.resolutionValue = WidgetSatchelScreenResolution.WXGA;
            else if (value == 4)
                this.resolutionValue = WidgetSatchelScreenResolution.FHD;
            else if (value == 5)
                this.resolutionValue = WidgetSatchelScreenResolution.WQHD;
            else if (value == 6)
                this.resolutionValue = WidgetSatchelScreenResolution.UHD;
        }
    }

    public int qualityLevel;

    public int singleJoyConOrientation = 1;
    public bool useMotionControls;
    public bool useMouseButtons;

    public bool useRumble = true;

    #region Language
    public LanguageOption langauge = LanguageOption.English;
    #endregion

    public GameOptions()
    {
        // Going through the setters rather than the fields also sets each _db value, here to 0 dB.
        volumeMasterSetter = 6;
        volumeMusicSetter = 6;
        volumeSFXSetter = 6;

        channels = AudioSpeakerMode.Stereo;

        fullscreen = true;

        useRumble = true;
        resolutionSetter = 4;
        // Index of the last entry in QualitySettings.names.
        qualityLevel = QualitySettings.names.Length - 1;

        singleJoyConOrientation = 1;

        useMotionControls = false;
        useMouseButtons = false;
    }
}
