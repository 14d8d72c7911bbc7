/*
 * Closes the linked elevator's door when OnReachedHandler runs.
 */
using UnityEngine;

using DigitalRuby.Tween;

public class OperationsDeckTarget2 : MonoBehaviour {
  public ElevatorController elevator;
  public void OnReachedHandler(){
    elevator.closeDoor();
  }
}
