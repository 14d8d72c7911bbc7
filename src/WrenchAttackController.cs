/*
 * Runs a timed wrench swing for one player. Start builds a sequence of steps timed from the moment
 * the swing begins, and startAttack activates it. Update advances that sequence each frame. The
 * steps turn the hitboxes on and off, play sounds and rumble, and set canSwingNow, while
 * isExecutingSwing drives the execute-sound slider in Update.
 */
using UnityEngine;

public class WrenchAttackController : MonoBehaviour
{
    public int playerID;

    [Header("Hitbox")]
    [SerializeField] Collider2D hitboxForEnemies;
    [SerializeField] Collider2D swatHitbox;
    [SerializeField] Collider2D hitboxForJunk;

    [Header("Timing")]
    public float prepTime = 0.15f;
    public float executeTime = 0.25f;
    public float recoverTime = 0.25f;
    // False until Start, which runs only once the wrench object is shown.
    [HideInInspector] public bool canSwingNow;

    [Header("SFX")]
    public SFX_PackageController sfxPrepSwing;
    public AudioSource sfxExecuteSound;
    public SFXPackageSlider sfxExecuteSlider;




    ActionSequencer actionSequencer;
    bool isExecutingSwing;
    float executeSwingStartTime;


    // Start is called before the first frame update
    void Start()
    {
        actionSequencer = new ActionSequencer();
        // Offsets are cumulative; with the defaults, execute starts at 0.15s, the swing ends at
        // 0.40s and recovery comes at 0.65s.
        actionSequencer.AddStep(new ActionStep(PrepSwing, 0f, this));
        actionSequencer.AddStep(new ActionStep(ExecuteSwing, prepTime, this));
        actionSequencer.AddStep(new ActionStep(EndSwing, prepTime + executeTime, this));
        actionSequencer.AddStep(new ActionStep(Recover, prepTime + executeTime + recoverTime, this));
        // Ending the sequence shares Recover's offset and is added after it.
        actionSequencer.AddStep(new ActionStep(actionSequencer.EndSequence, prepTime + executeTime + recoverTime, actionSequencer));

        canSwingNow = true;
    }



    private void Update()
    {        
        // The sequencer only gets time through this call, so nothing in the swing happens without
        // it.
        actionSequencer.UpdateTime(Time.deltaTime);

        if (isExecutingSwing)
        {
            sfxExecuteSlider.SetValue(ExecuteSwingProgress());
        }
        else
        {
            sfxExecuteSlider.DeactivateAll();
        }
    }

    public void startAttack()
    {
        // This only changes anything when the sequence is idle, so calls made during a swing have
        // no effect here.
        if (!actionSequencer.isActive)
        {
            actionSequencer.isActive = true;
        }
    }

    void PrepSwing(System.Object obj = null)
    {
        sfxPrepSwing.PlayAllInstant();
        canSwingNow = false;
    }

    void ExecuteSwing(System.Object obj = null)
    {
        Rumble.set(playerID, 0.1f, 0.1f, RumbleType.WRENCH);

        isExecutingSwing = true;
        executeSwingStartTime = Time.time;

        sfxExecuteSound.Play();

        hitboxForEnemies.enabled = true;
        if (swatHitbox != null)
        {
            swatHitbox.enabled = true;
        }
        hitboxForJunk.enabled = true;
    }

    void EndSwing(System.Object obj = null)
    {
        // This pins the slider at full for the frame where the execute phase ends.
        sfxExecuteSlider.SetValue(1.0f);
        isExecutingSwing = false;

        hitboxForEnemies.enabled = false;
        if (swatHitbox != null)
        {
            swatHitbox.enabled = false;
        }
        hitboxForJunk.enabled = false;
    }

    void Recover(System.Object obj = null)
    {
        canSwingNow = true;
    }


    protected float ExecuteSwingProgress()
    {
        //If we're executing, get the time elapsed and normalize it
        return Mathf.Clamp01((Time.time - executeSwingStartTime) / executeTime);
    }
}
