/*
 * Launches a normal modal with the assigned content when the player or a wrench swing touches this
 * object, by trigger or by collision, after postTriggerDelayTime seconds. It fires once unless
 * debugRepeatTrigger is set, and preprocessHandler hides the editor marker sprite.
 */
using UnityEngine;

public class ModalTrigger : MonoBehaviour, IWidgetSatchelPreprocessable
{
    private bool thisTriggered;
    public ModalContentObject modalContentObject;
	public bool debugRepeatTrigger;
	[Header("Config")]
	public float postTriggerDelayTime;
	
	// Shows the trigger during development/editor
	public SpriteRenderer spriteForEditor;

	public void preprocessHandler()
	{
		if (spriteForEditor)
		{
			spriteForEditor.enabled = false;
		}
    }

    void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player" || other.tag == "Wrench Swing")
		{
			triggerModal();
		}
    }

	void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag == "Player" || other.gameObject.tag == "Wrench Swing")
		{
			triggerModal();
		}
    }

    public void triggerModal()
    {
		if (modalContentObject != null && !thisTriggered)
		{
            if (!debugRepeatTrigger)
            {
                thisTriggered = true;
			}
			// The delay is converted to milliseconds plus one, so a zero delay still becomes a 1
			// ms timer.
			BrariZo.Timer delayTimer = new BrariZo.Timer((postTriggerDelayTime * 1000) + 1, () =>
			{
                ModalBoxController.instance.launchModal(modalContentObject, ModalType.NORMAL);
			}, 1);
			delayTimer.start();
		}
    }
}
