using UnityEngine;

public class MusicSwapper : MonoBehaviour {

    public MusicController musicController;
    public AudioClip newMusic;

    /// <summary>
    /// Any collider entering swaps the track, not just the player.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {

        // disable the music controller on the object that's currently playing
        musicController.enabled = false;

        // swap the music
        if (musicController.currentMusicTrack != musicController.m6) {
            musicController.m6.clip = newMusic;
            musicController.currentMusicTrack = musicController.m6;
        }
        else {
            musicController.m1.clip = newMusic;
            musicController.currentMusicTrack = musicController.m1;
        }
    }
}
