using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Full-screen black image that covers scene loads and then fades back out.
/// </summary>
public class BlackOverlayController : MonoBehaviour 
{
	public static BlackOverlayController instance;
	public static GameObject instanceObject;

	public Image image;

	protected float curAlpha = 0f;
	protected float targetAlpha = 0f;
	public float transitionTime = 1f;
	protected float curTransitionVelocity = 0f;

	private void Awake()
	{
		// The latest instance to wake replaces the static reference.
		instanceObject = gameObject;
		instance = this;

		// We need to snap to black as the scene is loaded in so we don't flash with the menu. Then we remove that alpha override.
		
		SceneManager.sceneLoaded += SceneLoaded;
		
		// Starts opaque and then aims for clear, so the first frame already covers the scene and
		// only the fade shows.
		SnapToBlack();
		SetTargetAlpha(0);
	}

	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= SceneLoaded;
	}

	void Update() 
	{
		image.color = new Color(0, 0, 0, curAlpha);
		// The colour is set before the damp, so the image lags one frame behind curAlpha.
		curAlpha = Mathf.SmoothDamp(curAlpha, targetAlpha, ref curTransitionVelocity, transitionTime);
	}

	void SceneLoaded(Scene scene, LoadSceneMode mode) 
	{
		SnapToBlack();
		SetTargetAlpha(0);
	}

	public void SnapToBlack()
	{
		// curAlpha is set even without an image, so Update still fades from full black.
		if(image != null) image.color = Color.black;
		curAlpha = 1f;
	}

	public void SetTargetAlpha(float target)
	{
		targetAlpha = target;
	}
}
