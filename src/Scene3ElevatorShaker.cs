/*
 * Keeps the elevator sprite bobbing. Each tween eases its local y to a new random target over
 * Next(20, 40) hundredths of a second, and its completion chains the next tween while shakeItAgain
 * holds and the object exists.
 */
using UnityEngine;
using DigitalRuby.Tween;

public class Scene3ElevatorShaker : MonoBehaviour {
  public GameObject elevatorSprite;
  [HideInInspector]
  public bool shakeItAgain = true;
  private int previousDistance = 1;
  
  void Start() {
    shakeThatElevator();
  }

  void OnDestroy () {
    stopShaking();
  }

  public void stopShaking () {
    shakeItAgain = false;

    // With the flag cleared, an empty zero-length tween is started under the same key, so nothing
    // chains after it.
    TweenFactory.Tween(
      "ElevatorShaker",
      0,
      0,
      0f,
      TweenScaleFunctions.Linear,
      (t) => { }
    );
  }

  void shakeThatElevator () {
    TweenFactory.Tween(
      "ElevatorShaker",
      elevatorSprite.transform.localPosition.y,
      getNewDistance( previousDistance ),
      WidgetSatchelUtilities.randomRumber.Next(20, 40) / 100f,
      TweenScaleFunctions.SineEaseInOut,
      (t) => {
        if(elevatorSprite) {
          elevatorSprite.transform.localPosition = new Vector2(
            elevatorSprite.transform.localPosition.x,
            t.CurrentValue
          );
        }
      },
      t => {
        if(gameObject && shakeItAgain) {
          shakeThatElevator();
        }
      }
    );
  }

  float getNewDistance( int previousdistance ) {
    float newDistance = WidgetSatchelUtilities.randomRumber.Next( -15, 15 );
    // Rerolls until the target is at least 5 from the previous one: with previous 1, a roll of 3
    // is rejected and a roll of 8 is kept.
    if(Mathf.Abs(newDistance - previousdistance) < 5) {
      return getNewDistance(previousdistance);
    }
    previousDistance = (int)newDistance;
    return newDistance;
  }
 }
