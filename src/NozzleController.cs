/*
 * Drives a fabricator nozzle through two screw controllers, chaining moves through each screw's
 * onCompleteStepSequence event. prepareToPrint starts a fixed warm-up of timed moves, where each
 * handler unsubscribes itself and subscribes the next. beginPrint then starts a loop: printLayer
 * sweeps horizontally, prepareForNextLayer steps down one unit, and the vertical completion calls
 * printLayer again. nozzlePrintingLayerHandler is called with true or false to switch speed and
 * sound, and true marks the pass as having hit the shuttle. A pass with no hit ends the loop in
 * completePrint, which unhooks the handlers, raises completedPrintSignal and retracts both screws.
 */
using BrariZo;
using UnityEngine;

public class NozzleController : MonoBehaviour
{
	[Header("Speeds")]
	public float horizontalPrintingSpeed;

	public float horizontalNonPrintingSpeed;

	public float verticalSpeed;

	[Space(30f)]
	public ShuttlebayFabricatorScrewController horizontalScrew;

	public ShuttlebayFabricatorScrewController verticalScrew;

	public ShuttleController shuttleController;

	public ShuttleMaskStripController currentMaskStripe;

	public GameObject nozzleCollider;

	[Header("Audio")]
	public AudioSource printSound;

	[HideInInspector]
	public bool hitShuttleOnThisPass = true;

	/// <summary>
	/// Direction reported when the last horizontal sweep finished; printLayer sweeps +45 after
	/// REVERSE and -45 otherwise.
	/// </summary>
	private ProgressiveDirection justCompletedHorizontalDirection;

	public WidgetSatchelEvent completedPrintSignal;

	private void Start()
	{
		nozzleCollider.SetActive(value: false);
	}

	public void prepareToPrint()
	{
		horizontalScrew.onCompleteStepSequence += prepareToPrintStep2;
		horizontalScrew.speed = 4f;
		horizontalScrew.step(15);
		verticalScrew.speed = 3f;
		verticalScrew.step(15);
	}

	private void prepareToPrintStep2(ProgressiveDirection progressiveDirection)
	{
		horizontalScrew.onCompleteStepSequence -= prepareToPrintStep2;
		// Each timer callback checks that horizontalScrew still exists, because the object may be
		// destroyed during the delay.
		new Timer(500f, delegate
		{
			if (horizontalScrew)
			{
				horizontalScrew.onCompleteStepSequence += prepareToPrintStep3;
				horizontalScrew.step(-5);
			}
		}).start();
	}

	private void prepareToPrintStep3(ProgressiveDirection progressiveDirection)
	{
		horizontalScrew.onCompleteStepSequence -= prepareToPrintStep3;
		new Timer(250f, delegate
		{
			if (horizontalScrew)
			{
				horizontalScrew.onCompleteStepSequence += prepareToPrintStep4;
				horizontalScrew.step(20);
				verticalScrew.step(-5);
			}
		}).start();
	}

	private void prepareToPrintStep4(ProgressiveDirection progressiveDirection)
	{
		horizontalScrew.onCompleteStepSequence -= prepareToPrintStep4;
		new Timer(750f, delegate
		{
			if (horizontalScrew)
			{
				horizontalScrew.onCompleteStepSequence += prepareToPrintStep5;
				horizontalScrew.step(-5);
				verticalScrew.step(14);
			}
		}).start();
	}

	private void prepareToPrintStep5(ProgressiveDirection progressiveDirection)
	{
		horizontalScrew.onCompleteStepSequence -= prepareToPrintStep5;
		new Timer(500f, delegate
		{
			if (horizontalScrew)
			{
				horizontalScrew.onCompleteStepSequence += beginPrint;
				horizontalScrew.step(20);
			}
		}).start();
	}

	private void beginPrint(ProgressiveDirection progressiveDirection)
	{
		horizontalScrew.onCompleteStepSequence -= beginPrint;
		horizontalScrew.speed = horizontalNonPrintingSpeed;
		verticalScrew.onCompleteStepSequence += printLayer;
		horizontalScrew.onCompleteStepSequence += prepareForNextLayer;
		// Called directly with a dummy argument, so the first sweep's direction comes from the
		// initial value of justCompletedHorizontalDirection.
		printLayer(ProgressiveDirection.REVERSE);
	}

	private void prepareForNextLayer(ProgressiveDirection progressiveDirection)
	{
		printSound.Stop();
		if (currentMaskStripe)
		{
			currentMaskStripe.letGo();
		}
		justCompletedHorizontalDirection = progressiveDirection;
		// Finishing this one-unit step fires the vertical completion, which calls printLayer for
		// the next pass.
		verticalScrew.step(-1);
	}

	private void printLayer(ProgressiveDirection uselessArgumentDontUse)
	{
		if (!hitShuttleOnThisPass)
		{
			completePrint();
			return;
		}
		new Timer(100f, delegate
		{
			if (horizontalScrew)
			{
				// Cleared before each sweep and set again only by
				// nozzlePrintingLayerHandler(true), so a sweep that never touches the shuttle ends
				// printing.
				hitShuttleOnThisPass = false;
				nozzleCollider.SetActive(value: true);
				if (justCompletedHorizontalDirection == ProgressiveDirection.REVERSE)
				{
					horizontalScrew.step(45);
				}
				else
				{
					horizontalScrew.step(-45);
				}
			}
		}).start();
	}

	public void nozzlePrintingLayerHandler(bool value)
	{
		if (value)
		{
			// Starts the sound at a random sample so that repeated passes do not all begin the
			// same way.
			printSound.timeSamples = WidgetSatchelUtilities.randomRumber.Next(0, printSound.clip.samples - 1);
			printSound.Play();
			horizontalScrew.speed = horizontalPrintingSpeed;
			horizontalScrew.haltingProgressEffect = true;
			hitShuttleOnThisPass = true;
		}
		else
		{
			printSound.Stop();
			horizontalScrew.speed = horizontalNonPrintingSpeed;
			horizontalScrew.haltingProgressEffect = false;
		}
	}

	private void completePrint()
	{
		printSound.Stop();
		completedPrintSignal.Invoke();
		verticalScrew.onCompleteStepSequence -= printLayer;
		horizontalScrew.onCompleteStepSequence -= prepareForNextLayer;
		horizontalScrew.speed = 1.25f;
		verticalScrew.speed = 0.75f;
		if (!shuttleController.printed)
		{
			shuttleController.printed = true;
		}
		horizontalScrew.threadSound.volume = 0.15f;
		verticalScrew.threadSound.volume = 0.15f;
		// Both screws retract 50 units at slower speeds with quieter thread sounds.
		horizontalScrew.step(-50);
		verticalScrew.step(-50);
	}
}
