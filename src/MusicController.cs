/*
 * Chooses and crossfades the level music from the satchel weight. Each Update maps
 * GameManager.satchelWeightInt to one of six layered sources. Assigning currentMusicTrack starts
 * the new source at the old one's sample position, fades the other layers out and stops the old
 * source once the transition ends. Shop, death and pause states override this through mixer
 * snapshots, with the shop track played separately. Start publishes the singleton and runs
 * startMusic when enabled, and track fades only begin after startMusic's timer sets readyToPlay.
 */
using DigitalRuby.Tween;
using BrariZo;
using UnityEngine;
using UnityEngine.Audio;

public class MusicController : MonoBehaviour
{
	#region Public Fields

	// Events

	public static WidgetSatchelBoolEvent onPauseMusic;

	// Singleton Pattern

	public static MusicController instance;
    public static GameObject instanceObject;
    
	// Audio Mixer

	[Header("Audio Mixer")]
	public AudioMixer audioMixer;

	// Music Tracks

	[Header("Music Snapshots")]
	public AudioMixerSnapshot musicNone;
	public AudioMixerSnapshot musicNormal;
	public AudioMixerSnapshot musicShop; 

	// Musical States

	[Header("Pause State Snapshots")]
	public AudioMixerSnapshot stateMusicDefault;
	public AudioMixerSnapshot stateMusicPause;
	public AudioMixerSnapshot stateSFXDefault;
	public AudioMixerSnapshot stateSFXPause;

	[Header("Muted Snapshots")]
	public AudioMixerSnapshot stateSFXMuted;
	public AudioMixerSnapshot stateMusicMuted;

	// Level Music Track Objects
	[Header("AudioSources")]
	public AudioSource m1;
	public AudioSource m2;
	public AudioSource m3;
	public AudioSource m4;
	public AudioSource m5;
	public AudioSource m6;
	private AudioSource oldMusicTrack;
	private AudioSource _currentMusicTrack;

	[Header("Transition")]
	public AudioSource transitionSFX;
	public AudioClip transitionSpeedUp;
	public AudioClip transitionSlowDown;

	// Shop Music Track
	public AudioSource shopMusic;

    /// <summary>
    /// These seconds time both the snapshot crossfade and the volume tweens on a track change, and,
    /// times 1000, the delay before the old source stops.
    /// </summary>
    private float transitionTime = 2.5f;

	// Satchel Weight Current Value
	private int currentMusicTrackInt;

	// Is the player shopping?
	[HideInInspector]
	public bool inTheShop;
	/// <summary>
	/// Set on every shop frame and cleared after the first unpaused frame outside it. That frame
	/// forces a track reassignment and schedules the shop track's stop.
	/// </summary>
	public bool inTheShopLastFrame;

	// Is the player dead?
	[HideInInspector]
	public bool killTheMusic;
	/// <summary>
	/// Once true, Update returns at once, and nothing in this class clears it.
	/// </summary>
	private bool musicKilled;

	[HideInInspector]
	public bool startMusicOnStart = true;
	public float musicStartFadeInDuration = 1.5f;

	/// <summary>
	/// Stays false until startMusic's timer fires. Before then a track change starts playback but
	/// leaves volumes and snapshots untouched.
	/// </summary>
	private bool readyToPlay;
	private bool isPaused;

	private double dspTime;

	#endregion

	#region Getters/Setters
	public AudioSource currentMusicTrack
	{
		get
		{
			return _currentMusicTrack;
		}
		set
		{
			// Only a different source triggers a swap; assigning the same source just reapplies
			// the normal snapshot when ready.
			if (value != _currentMusicTrack)
			{
				int currentTrackTime = 0;
				if (_currentMusicTrack != null)
				{
                    oldMusicTrack = _currentMusicTrack;
                    // The timer captures this local copy, because oldMusicTrack may be overwritten
                    // by another change before it fires, and it skips the stop if that source has
                    // become current again.
                    var localOldMusicTrack = oldMusicTrack;

					// The sample position carries over so the layers stay aligned. For example,
					// leaving m2 at sample 441000 starts m3 at sample 441000.
					currentTrackTime = _currentMusicTrack.timeSamples;
					Timer oldTrackShutOffTimer = new Timer(transitionTime * 1000f, () =>
					{
						if (localOldMusicTrack != currentMusicTrack)
						{
							localOldMusicTrack.Stop();
						}
					}, 1);
					oldTrackShutOffTimer.start();
				}
				// A source that is none of m1 to m6 leaves currentMusicTrackInt unchanged.
				if (value == m1)
                {
					currentMusicTrackInt = 1;
                }
                else if (value == m2)
                {
					currentMusicTrackInt = 2;
                }
                else if (value == m3)
                {
					currentMusicTrackInt = 3;
                }
                else if (value == m4)
                {
					currentMusicTrackInt = 4;
                }
                else if (value == m5)
                {
					currentMusicTrackInt = 5;
                }
                else if (value == m6)
                {
					currentMusicTrackInt = 6;
                }
				_currentMusicTrack = value;
                // Scheduling at dsp time 0, which has already passed, starts playback now, and
                // timeSamples is then moved to the carried-over position.
                _currentMusicTrack.PlayScheduled(0d);
				_currentMusicTrack.timeSamples = currentTrackTime;
				if (readyToPlay)
				{
	                GameManager.currentMusicSnapshot = musicNormal;
					musicNormal.TransitionTo(transitionTime);

                	this.transitionTo(_currentMusicTrack, transitionTime);
				}
			} 
            else
            {
				if (readyToPlay)
				{
	                GameManager.currentMusicSnapshot = musicNormal;
					musicNormal.TransitionTo(transitionTime);
				}
			}
		}
	}
    #endregion

	#region Transitions/Animations/Cool stuff

	public void transitionTo(AudioSource music, float duration) {
		// A null target falls back to m1 so the fade-in below has a source.
		if (music == null)
        {
            Debug.Log("Caught dat edge case!");
            music = m1;
        }
		// Each layer other than the target fades to 0 with a quadratic ease-in, and the check
		// inside each callback skips a destroyed source.
		if (music != m1)
		{
			gameObject.Tween(
				"unscaled_m1",
				m1.volume,
				0f,
				duration,
				TweenScaleFunctions.QuadraticEaseIn,
				(t) =>
				{
					if (m1)
					{
						m1.volume = t.CurrentValue;
					}
				}
			).ForceUpdate = true;
		}
		if (music != m2)
		{
			gameObject.Tween(
				"unscaled_m2",
				m2.volume,
				0f,
				duration,
				TweenScaleFunctions.QuadraticEaseIn,
				(t) =>
				{
					if (m2)
					{
						m2.volume = t.CurrentValue;
					}
				}
			).ForceUpdate = true;
		}
		if (music != m3)
		{
			gameObject.Tween(
				"unscaled_m3",
				m3.volume,
				0f,
				duration,
				TweenScaleFunctions.QuadraticEaseIn,
				(t) =>
				{
					if (m3)
					{
						m3.volume = t.CurrentValue;
					}
				}
			).ForceUpdate = true;
		}
		if (music != m4)
		{
			gameObject.Tween(
				"unscaled_m4",
				m4.volume,
				0f,
				duration,
				TweenScaleFunctions.QuadraticEaseIn,
				(t) =>
				{
					if (m4)
					{
						m4.volume = t.CurrentValue;
					}
				}
			).ForceUpdate = true;
		}
		if (music != m5)
		{
			gameObject.Tween(
				"unscaled_m5",
				m5.volume,
				0f,
				duration,
				TweenScaleFunctions.QuadraticEaseIn,
				(t) =>
				{
					if (m5)
					{
						m5.volume = t.CurrentValue;
					}
				}
			).ForceUpdate = true;
		}
		if (music != m6)
		{
			gameObject.Tween(
				"unscaled_m6",
				m6.volume,
				0f,
				duration,
				TweenScaleFunctions.QuadraticEaseIn,
				(t) =>
				{
					if (m6)
					{
						m6.volume = t.CurrentValue;
					}
				}
			).ForceUpdate = true;
		}
		// The target rises from its current volume to 1 with a quadratic ease-out over the same
		// duration.
		gameObject.Tween(
			"unscaled_" + music.gameObject.name,
			music.volume,
			1f,
			duration,
			TweenScaleFunctions.QuadraticEaseOut,
			(t) =>
			{
				if (music)
				{
					music.volume = t.CurrentValue;
				}
			}
		).ForceUpdate = true;
    }
    #endregion

    /// <summary>
    /// Helper function for switching satchel weight int to a music track
    /// </summary>
    /// <param name="value"></param>
    private AudioSource getMusicTrackByInt(int value)
    {
        // Weights 0 and 1 both map to m1, and any value outside 0 to 6 returns the current track.
        if (value == 1 || value == 0)
        {
            return m1;
        }
        if (value == 2)
        {
            return m2;
        }
        if (value == 3)
        {
            return m3;
        }
        if (value == 4)
        {
            return m4;
        }
        if (value == 5)
        {
            return m5;
        }
        if (value == 6)
        {
            return m6;
        }
        return currentMusicTrack;
    }
    private void Awake()
	{ 
		// All three handlers are removed again in OnDestroy, so a destroyed controller stops
		// receiving these events.
		GameOptionsOperations.onVolumeChange += setVolume;
		AudioSettings.OnAudioConfigurationChanged += restartMusic;
		onPauseMusic += pauseMusic;
	}
	private void OnDestroy()
	{
		GameOptionsOperations.onVolumeChange -= setVolume;
		AudioSettings.OnAudioConfigurationChanged -= restartMusic;
		onPauseMusic -= pauseMusic;
	}
	private void setVolume ()
	{
		// The mixer parameters take the stored settings, which are in decibels.
		audioMixer.SetFloat("masterVolume", GameManager.currentGameSettings.volumeMaster_db);
		audioMixer.SetFloat("musicVolume", GameManager.currentGameSettings.volumeMusic_db);
		audioMixer.SetFloat("sfxVolume", GameManager.currentGameSettings.volumeSFX_db);
	}
	private void restartMusic(bool deviceWasChanged) {
		currentMusicTrack.Play();
	}

	// Assign singleton instance;
	private void Start()
	{
		setVolume();
		// The transition sound stays silent until startMusic's 2-second timer raises it to 0.35,
		// so no cue is heard during the first track assignment.
		transitionSFX.volume = 0f;
		instanceObject = gameObject;
        instance = this;
		if (startMusicOnStart)
		{
			startMusic();
		}
	}

	public void startMusic()
	{
		// When the 100 ms timer fires, readyToPlay lets later track changes fade, the normal
		// snapshot applies instantly and the current track fades in over musicStartFadeInDuration.
		Timer startTransitionTimer = new Timer(100, () =>
		{
            readyToPlay = true;
			GameManager.currentMusicSnapshot = musicNormal;
			musicNormal.TransitionTo(0f);
			transitionTo(currentMusicTrack, musicStartFadeInDuration);
			stateSFXDefault.TransitionTo(2f);
		}, 1);
		startTransitionTimer.start();
		Timer transitionSFXReadyTimer = new Timer(2000, () =>
		{
			transitionSFX.volume = 0.35f;
		}, 1);
		transitionSFXReadyTimer.start();
	}

	// Update music track
	private void Update()
	{
		if (musicKilled)
		{
			return;
		}
		// Death fades to the silent snapshot over 2.5 s just once, and musicKilled then ends every
		// later Update early.
		if (killTheMusic && !musicKilled)
		{
			GameManager.currentMusicSnapshot = musicNone;
			musicNone.TransitionTo(2.5f);
			musicKilled = true;
			killTheMusic = false;
			return;
		}

		// Check if it's time to transition to a new track
		if (inTheShop)
		{
			inTheShopLastFrame = true;
			// The shop track restarts from 0 only on the frame the snapshot first switches, and
			// its start is delayed to match the 0.75 s fade.
			if (GameManager.currentMusicSnapshot != musicShop)
			{
				GameManager.currentMusicSnapshot = musicShop;
				musicShop.TransitionTo(0.75f);
				shopMusic.time = 0f;
				shopMusic.PlayDelayed(0.75f);
			}
		}
		else if (!isPaused)
		{
			// On the first unpaused frame after leaving the shop, the shop track stops 1.5 s later
			// unless the player is back in the shop by then.
			if (inTheShopLastFrame)
			{
				Timer oldTrackShutOffTimer = new Timer(1500, () =>
				{
					if (!inTheShop)
					{
						shopMusic.Stop();
					}
				}, 1);
				oldTrackShutOffTimer.start();
			}
			// inTheShopLastFrame forces a reassignment even when the weight is unchanged. That
			// still reapplies musicNormal through the setter's same-track branch. While paused
			// outside the shop, no track changes happen.
			if ((GameManager.satchelWeightInt == 0 || GameManager.satchelWeightInt == 1) && (currentMusicTrackInt != 1 || inTheShopLastFrame == true)) 
			{	
				checkToUseTransitionAudio(1);
				currentMusicTrack = m1;
			} else if (GameManager.satchelWeightInt == 6 && (currentMusicTrackInt != 6 || inTheShopLastFrame == true)) 
			{
				checkToUseTransitionAudio(6);
				currentMusicTrack = m6;
			}
			else if (GameManager.satchelWeightInt != 0 && GameManager.satchelWeightInt != 1 && (GameManager.satchelWeightInt != currentMusicTrackInt || inTheShopLastFrame == true)) 
			{
				// For example, weight 3 with m2 playing plays the speed-up cue and then switches
				// to m3 through getMusicTrackByInt.
				checkToUseTransitionAudio(GameManager.satchelWeightInt);
				currentMusicTrack = getMusicTrackByInt(GameManager.satchelWeightInt);
			}
			inTheShopLastFrame = false;
		}
	}

    private void checkToUseTransitionAudio(int newValue)
    {
        // No cue plays while the silent snapshot is current. Moving to a higher number plays the
        // speed-up clip, a lower one plays the slow-down clip, and an equal one plays nothing.
        if (GameManager.currentMusicSnapshot != musicNone)
        {
            if (currentMusicTrackInt < newValue)
            {
                this.transitionSFX.PlayOneShot(this.transitionSpeedUp);
            }
            else if (currentMusicTrackInt > newValue)
            {
                this.transitionSFX.PlayOneShot(this.transitionSlowDown);
            }
        }
    }
    public void pauseMusic(bool value) {
		// Pausing only swaps snapshots, but isPaused also keeps Update from changing tracks until
		// unpaused.
		if (value)
		{
			isPaused = true;
			stateMusicPause.TransitionTo(0.25f);
			stateSFXPause.TransitionTo(0.25f);
		} else
		{
			isPaused = false;
			stateMusicDefault.TransitionTo(0.25f);
			stateSFXDefault.TransitionTo(0.25f);
		}
	}
}
