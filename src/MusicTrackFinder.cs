/*
 * Stores a track name suffix and an optional override value for the inspector, and
 * preprocessHandler disables the component.
 */
using UnityEngine;

public class MusicTrackFinder : MonoBehaviour, IWidgetSatchelPreprocessable
{
	public string trackNameSuffix;
	[Tooltip("Values other than 0 will override the level music.")]
	public bool overrideMusic;
	public int overrideValue;

	public void preprocessHandler()
	{
		this.enabled = false;
	}

	private void OnValidate()
	{
    }

	private void getTrack()
	{
    }
}
