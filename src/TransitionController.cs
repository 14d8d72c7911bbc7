/*
 * Runs one scene change on a persistent wipe screen. transitionToScene disables input, starts or
 * reuses an async load that is held back from activating, and plays the wipe on. Once
 * screenIsUpHandler reports the screen covered, Update lets the scene activate and waits for it
 * before wiping off, and screenIsDownHandler destroys the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionController : MonoBehaviour {

	public static bool triggerCheckpoint = false;
	public static bool triggerCheckpointOnPlay = true;

	AsyncOperation asyncOperation;

	[HideInInspector] public bool screenIsUp;
	[HideInInspector] public bool transitioning;
	[HideInInspector] public WidgetSatchelScene nextScene;
	public bool scenePreloaded;

	public GameObject canvasObject;
	
	// Use this for initialization
	void Start () {
		// Detached from its parent so DontDestroyOnLoad can keep it alive through the scene swap.
		transform.SetParent(null);
		DontDestroyOnLoad(gameObject);
	}
	
	public void preloadNextScene(WidgetSatchelScene _nextScene) {

		nextScene = _nextScene;        

        // LAB loads under TitleScreenController.labSceneName; every other scene loads by its enum
        // name.
        string sceneName = (nextScene == WidgetSatchelScene.LAB) ? TitleScreenController.labSceneName : nextScene.ToString();

        asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
		asyncOperation.allowSceneActivation = false;

        scenePreloaded = true;
	}

	public void transitionToScene(WidgetSatchelScene _nextScene, bool triggerCheckpoint = false, bool animateOn = true) {
		// Get rid of controller events

        ControllerManager.setInputLayout(false);

		transitioning = true;

		// Stored statically so the next scene's LevelController.Start can pass it to the enter
		// point it emerges from.
		TransitionController.triggerCheckpoint = triggerCheckpoint;

        if (GameManager.currentGameData != null) {
            Debug.Log("currentScene: " + GameManager.currentGameData.currentScene);
        }

        nextScene = _nextScene;

        if (!scenePreloaded) {
            preloadNextScene(nextScene);
        }

        // Turn on the canvas
        canvasObject.SetActive(true);

        name = "Screen Transition (PREVIOUS SCENE)";

        if (animateOn) {
            screenAnimateOn();
        }
    }

    public void screenAnimateOn() {        
		GetComponent<Animator>().Play("WipeOn");
	}

	public void screenIsUpHandler() {
		screenIsUp = true;
	}

	void Update() {


        if (screenIsUp && transitioning) {

            if (!asyncLoaded) {
                // The instance is cleared here, before activation, so the outgoing level's
                // sceneStarted flag cannot end the wait below early.
                asyncLoaded = true;

                // clear the instance
                LevelController.instance = null;

                asyncOperation.allowSceneActivation = true;
            }
            else if (asyncOperation.isDone) {
                if (SceneManager.GetActiveScene().isLoaded) {
                    // Wait until the scene is ready to go
                    if (LevelController.instance) {
                        if (LevelController.instance.sceneStarted) {
                            screenAnimateOff();
                        }
                    }
                    else {
                        screenAnimateOff();
                    }
                }
            }
        }
    }

    bool asyncLoaded = false;

    public void screenAnimateOff() {
        transitioning = false;
		GetComponent<Animator>().SetTrigger("WipeOff");
	}

	public void screenIsDownHandler() {
		Destroy(gameObject);
	}

}
