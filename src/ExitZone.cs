/*
 * Ends the level when a Player or Shuttle collider enters. Preprocessing looks up the transition
 * controller on the Screen Transition object and hides this zone's sprite. Start picks the next
 * scene once: the override when enabled, otherwise the manifest entry for the active scene,
 * otherwise the title screen, and it can preload that scene. exitScene then stores the next
 * level's enter point, stops the music and refreshes the HUD game time. It also skips a cutscene
 * that has already been seen, then starts the transition.
 */
using UnityEngine;

public class ExitZone : MonoBehaviour, IWidgetSatchelPreprocessable
{
    [SerializeField] private TransitionController transitionScreen;

    [Header("Scene")]
    private WidgetSatchelScene thisScene;
    public bool overrideNextScene; // = false;
    public WidgetSatchelScene overrideNextSceneName;
    private WidgetSatchelScene nextScene;
    [SerializeField] private EnterPointType nextLevelEnterPoint;

    SpriteRenderer spriteRenderer;

    public bool preLoadNextScene;

    public static bool tookExitZone = false;

    public void preprocessHandler()
    {
        // GameObject.Find only returns active objects; if none is found, GetComponent is called on
        // null and throws.
        transitionScreen = GameObject.Find("Screen Transition").GetComponent<TransitionController>();

        spriteRenderer = GetComponent<SpriteRenderer>();

        if (spriteRenderer)
        {
            spriteRenderer.enabled = false;
        }
    }

    private void Start()
    {
        if (overrideNextScene)
        {
            nextScene = overrideNextSceneName;
        }
        else if (SceneManifest.nextScene.ContainsKey( (WidgetSatchelScene)System.Enum.Parse(typeof(WidgetSatchelScene), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) ) )
        {
            nextScene = SceneManifest.nextScene[ (WidgetSatchelScene)System.Enum.Parse(typeof(WidgetSatchelScene), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) ];
        }
        else
        {
            nextScene = WidgetSatchelScene.titleScreen;
        }

        // Uses transitionScreen as preprocessed or serialized; the LevelController fallback exists
        // only in exitScene.
        if (preLoadNextScene)
        {
            transitionScreen.preloadNextScene(nextScene);
        }
    }

    public void exitScene()
    {
        // fall back to the level's transition controller
        if (!transitionScreen)
        {
            transitionScreen = LevelController.instance.transitionController;
        }

        if (MusicController.instance)
        {
            MusicController.instance.killTheMusic = true;
        }

        if (GameManager.currentGameData != null)
        {
            GameManager.currentGameData.currentEnterPoint = nextLevelEnterPoint;

            if (HudController.onUpdateGameTime != null)
            {
                HudController.onUpdateGameTime();
            }
        }

        WidgetSatchelScene newNextScene = nextScene;

        // check for cutscenes that have been seen and skip e.g. cutscene1 to cutscene2 if the player loaded the game from the title screen
        if (GameManager.currentGameData != null && nextScene.ToString().StartsWith("cutscene"))
        {
            // Only one step is skipped: the successor is not checked again, and a cutscene missing
            // from the manifest makes the indexer throw.
            if (GameManager.currentGameData.cutscenesSeen.Contains(nextScene))
            {
                newNextScene = SceneManifest.nextScene[nextScene];
            }
        }

        transitionScreen.transitionToScene(newNextScene, true, true);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            exitScene();
            return;
        }

        if (collision.tag == "Shuttle")
        {
            exitScene();
            return;
        }
    }
}
