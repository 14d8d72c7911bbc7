using UnityEngine;

/// <summary>
/// One lead-screw axis of the shuttle printer. step(n) moves the carriage n steps along
/// stepDistance (backwards when n is negative) at speed steps per second, then raises
/// onCompleteStepSequence with the direction of that move. A new step replaces one in progress.
/// haltingProgressEffect makes the carriage stop and go, moving only in the first half of each
/// haltingPeriod.
/// </summary>
public class ShuttlebayFabricatorScrewController : MonoBehaviour
{
	public delegate void OnCompleteStepSequence(ProgressiveDirection progressiveDirection);
	public OnCompleteStepSequence onCompleteStepSequence;

	public float speed = 1f;
	[HideInInspector]
	public bool haltingProgressEffect;
	public float haltingPeriod = 0.2f;

	public Transform carriage;
	public Vector2 stepDistance = new Vector2(0.1f, 0f);

	[Header("Audio")]
	public AudioSource threadSound;

	private float stepsRemaining;
	private bool stepping;
	private ProgressiveDirection direction;
	private float haltingTimer;

	private void Awake()
	{
		if (!carriage)
		{
			carriage = transform;
		}
	}

	public void step(int steps)
	{
		direction = steps < 0 ? ProgressiveDirection.REVERSE : ProgressiveDirection.FORWARD;
		stepsRemaining = Mathf.Abs(steps);
		stepping = true;
		haltingTimer = 0f;
		if (threadSound)
		{
			threadSound.Play();
		}
	}

	private void Update()
	{
		if (!stepping)
		{
			return;
		}

		float progress = Mathf.Min(speed * Time.deltaTime, stepsRemaining);
		if (haltingProgressEffect)
		{
			haltingTimer += Time.deltaTime;
			if (haltingTimer % haltingPeriod > haltingPeriod / 2f)
			{
				progress = 0f;
			}
		}

		stepsRemaining -= progress;
		carriage.localPosition += (Vector3)(stepDistance * progress * (direction == ProgressiveDirection.REVERSE ? -1f : 1f));

		if (stepsRemaining <= 0f)
		{
			stepping = false;
			if (threadSound)
			{
				threadSound.Stop();
			}
			// The handler may start the next step at once.
			if (onCompleteStepSequence != null)
			{
				onCompleteStepSequence(direction);
			}
		}
	}
}
