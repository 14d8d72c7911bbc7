/*
 * Hides the linked button prompt when OnReachedHandler runs.
 */
using UnityEngine;

using DigitalRuby.Tween;

public class OperationsDeckTarget1 : MonoBehaviour {
  public DiageticButtonPromptController buttonPrompt;

  public void OnReachedHandler(){
    buttonPrompt.disappear();
  }
}
