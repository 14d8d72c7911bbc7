using UnityEngine;
using DigitalRuby.Tween;

/// <summary>
/// Gives the title character random items, socks and widget count each time it slides in.
/// </summary>
public class TitleScreenSprocketRandomizer : MonoBehaviour {

	public GameObject armUnanarmed;
	public GameObject armWrench;
	public GameObject armEmpty;
	public GameObject armMagnet;
	public GameObject leftBoot;
	public GameObject rightBoot;
	public SpriteRenderer leftSock;
	public SpriteRenderer rightSock;
	public GameObject antigrav;
	public GameObject keysCard;
	public SatchelController satchel;
	bool hasWrench = false;
	bool hasBoots = false;
	bool hasMagnet = false;
	bool hasKey = false;
	bool hasAntigrav = false;
	int randomSock;
	Animator animator;

	[HideInInspector]
	public Sprite cachedSockLeft;
	[HideInInspector]
	public Sprite cachedSockRight;

	void Start () {

		randomizeSprocket();
		animator = GetComponent<Animator>();
	}

	public void randomizeSprocket(bool randomizeSocks = true) {

		// Get random bools to determine the Sprocket's items.
		hasWrench = WidgetSatchelUtilities.randomBool();
		hasBoots = WidgetSatchelUtilities.randomBool();
		hasMagnet = WidgetSatchelUtilities.randomBool();
		hasKey = WidgetSatchelUtilities.randomBool();
		hasAntigrav = WidgetSatchelUtilities.randomBool();

		// Set our items to active.
		armUnanarmed.SetActive(!hasWrench);
		armWrench.SetActive(hasWrench);
		leftBoot.SetActive(hasBoots);
		rightBoot.SetActive(hasBoots);
		armEmpty.SetActive(!hasMagnet);
		armMagnet.SetActive(hasMagnet);
		keysCard.SetActive(hasKey);
		antigrav.SetActive(hasAntigrav);

		// Continue to assign items.
		if (randomizeSocks) {
			// Zero means bare feet; 1 to 29 pick a sock pair from the Socks sheet by name.
			randomSock = WidgetSatchelUtilities.randomRumber.Next (0, 30);

            if (randomSock != 0) {
                leftSock.enabled = true;
                rightSock.enabled = true;
                leftSock.sprite = WidgetSatchelUtilities.getSpriteAsset("Collectables", "Socks.png", "Sock " + randomSock + " L");
                rightSock.sprite = WidgetSatchelUtilities.getSpriteAsset("Collectables", "Socks.png", "Sock " + randomSock + " R");
            }

            else {
                leftSock.enabled = false;
                rightSock.enabled = false;
            }
		}
		
		// If we're not supposed to randomize our socks, then we're using last frame's texture (from preview menu)
		// Set boots inactive.
		else {
            leftSock.enabled = true;
            rightSock.enabled = true;
            hasBoots = false;
        }

		// Random number of widget icons.
		satchel.currentRealWidgets = WidgetSatchelUtilities.randomRumber.Next(0, 25);
	}

	public void changeSprocketOut(string animationState, bool randomizeSocks) {
		// Slides off to x 9.75, then re-randomizes and slides back to 7.5; the checks on this
		// component stop callbacks after the object is destroyed.
		gameObject.Tween ("sprocket", transform.localPosition.x, 9.75f, 0.2f, TweenScaleFunctions.QuadraticEaseIn,  (t) => {
			if (this) transform.localPosition = new Vector2 (t.CurrentValue, transform.localPosition.y);
		}, (t) => {
			if (this) {
				changeSprocketIn(randomizeSocks);
				animator.Play(animationState);
			}
		});
	}

	public void changeSprocketIn(bool randomizeSocks) {
		randomizeSprocket (randomizeSocks);

		// Boots are hidden so the custom socks stay visible.
		if (!randomizeSocks) {
			leftBoot.SetActive(false);
			rightBoot.SetActive(false);
			leftSock.sprite = cachedSockLeft;
			rightSock.sprite = cachedSockRight;
		}
		
		gameObject.Tween ("sprocket", transform.localPosition.x, 7.5f, 0.2f, TweenScaleFunctions.QuadraticEaseOut,  (t2) => {
			if (this) transform.localPosition = new Vector2 (t2.CurrentValue, transform.localPosition.y);
		}, null);		
	}
}
