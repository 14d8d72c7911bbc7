/*
 * Scales this object's light animation playback to a belt speed setting.
 */
using UnityEngine;

public class BeltRunningLightController : MonoBehaviour {
	
	Animator animator;
	
	public BeltSpeed beltSpeed { set {
			// Fetched here too, so setting speed before Awake still reaches the Animator.
			animator = GetComponent<Animator>();
			// Unlisted values keep the current rate.
			if(value == BeltSpeed.slow)
				animator.speed = 0.5f;
			else if(value == BeltSpeed.medium)
				animator.speed = 1f;
			else if(value == BeltSpeed.fast)
				animator.speed = 1.5f;
			else if(value == BeltSpeed.crazy)
				animator.speed = 2f;
		} }
	
	// Use this for initialization
	public void Awake () {
		animator = GetComponent<Animator>();
	}
	
}
