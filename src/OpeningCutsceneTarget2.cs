/*
 * Plays the "Enter" state on animatorCmdrKey when OnReachedHandler is called.
 */
using UnityEngine;

using DigitalRuby.Tween;

public class OpeningCutsceneTarget2 : MonoBehaviour {
  private bool cachedRumbleValue;
  private int cachedSFXValue;
  public Animator animatorCmdrKey;

  public void OnReachedHandler(){
    animatorCmdrKey.Play("Enter");
  }
}
