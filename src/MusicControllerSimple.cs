/*
 * Plays a single music source through mixer snapshots. Start applies the saved volumes, mutes,
 * starts the source and after 200 ms fades the music and effects snapshots up. It follows
 * MusicController's static pause event and replays muted, then fades back in, after an audio
 * configuration change. stopMusic fades the source out over 0.8 s and then stops it.
 */
using DigitalRuby.Tween;
using BrariZo;
using UnityEngine;
using UnityEngine.Audio;

public class MusicControllerSimple : MonoBehaviour
{
	public AudioMixerSnapshot snapshotMusic; 
	public AudioMixerSnapshot snapshotPaused; 
	public AudioMixerSnapshot snapshotMute; 
	public AudioMixerSnapshot snapshotSFXMuted; 
	public AudioMixerSnapshot snapshotSFXPaused; 
	public AudioMixerSnapshot snapshotSFXDefault;
	public AudioMixer audioMixer;
    public AudioSource audioSource;
	private bool isPaused;

    private void Awake()
	{ 
		GameOptionsOperations.onVolumeChange += setVolume;
		AudioSettings.OnAudioConfigurationChanged += restartMusic;
		MusicController.onPauseMusic += pauseMusic;
	}

	private void OnDestroy()
	{
		GameOptionsOperations.onVolumeChange -= setVolume;
		AudioSettings.OnAudioConfigurationChanged -= restartMusic;
		MusicController.onPauseMusic -= pauseMusic;
	}

	// Start is called before the first frame update
	private void Start()
	{
		setVolume();
		snapshotMute.TransitionTo(0f);
		audioSource.Play();
		Timer startTransitionTimer = new Timer(200, () =>
		{
			snapshotMusic.TransitionTo(0.75f);
			snapshotSFXDefault.TransitionTo(1f);
		}, 1);
		startTransitionTimer.start();
	}

	private void setVolume ()
	{
		// Without loaded settings the mixer keeps its current levels and only a log line is
		// written.
		if (GameManager.currentGameSettings != null) 
		{
			audioMixer.SetFloat("masterVolume", GameManager.currentGameSettings.volumeMaster_db);
			audioMixer.SetFloat("musicVolume", GameManager.currentGameSettings.volumeMusic_db);
			audioMixer.SetFloat("sfxVolume", GameManager.currentGameSettings.volumeSFX_db);
		} else 
		{
			Debug.Log("No Game Options object, can't set volume");
		}
	}
    public void pauseMusic(bool value) {
		isPaused = value;
		if (value)
		{
			snapshotPaused.TransitionTo(0.25f);
			snapshotSFXPaused.TransitionTo(0.25f);
		} else
		{
			snapshotMusic.TransitionTo(0.25f);
			snapshotSFXDefault.TransitionTo(0.25f);
		}
    }

	public void stopMusic()
	{
		// The second callback runs when the tween completes, so the source stops only after
		// reaching 0, and both callbacks skip a destroyed source.
		gameObject.Tween(
			"simpleMusic",
			audioSource.volume,
			0f,
			.8f,
			TweenScaleFunctions.Linear,
			(t) =>
			{
				if (audioSource)
				{
					audioSource.volume = t.CurrentValue;
				}
			},
			(t) =>
			{
				if (audioSource)
				{
					audioSource.Stop();
				}
			}
		).ForceUpdate = true;
	}

	private void restartMusic(bool deviceWasChanged) {
		snapshotMute.TransitionTo(0f);
		// Volume returns to 1 here because stopMusic may have faded it to 0.
		audioSource.volume = 1f;
		audioSource.Play();
		Timer unmuteTimer = new Timer(200, () =>
		{
			// A restart while paused unmutes to the paused level.
			(isPaused ? snapshotPaused : snapshotMusic).TransitionTo(0.75f);
		}, 1);
		unmuteTimer.start();
	}
}
