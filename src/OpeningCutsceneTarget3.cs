/*
 * Plays the satchel animator's "Fall" state when reached.
 */
using UnityEngine;

using DigitalRuby.Tween;

public class OpeningCutsceneTarget3 : MonoBehaviour {
  public Animator animatorSatchel;

  public void OnReachedHandler(){
    animatorSatchel.Play("Fall");
  }
}
