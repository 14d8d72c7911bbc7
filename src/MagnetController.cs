/*
 * Runs a player's magnet as a small state machine stepped in FixedUpdate. A press starts a
 * charge-up; after turnOnTime the four field colliders switch on and stretch each step toward the
 * nearest hit on a ground-level linecast. Release shuts everything down. Trigger events from the
 * fields pick one bot and any number of widgets, which are pulled in front of the player while
 * extending, and also flip switches. Facing is synced from the player each step and mirrors every
 * offset.
 */
using System.Collections.Generic;
using UnityEngine;
using SuperFunctions;
using System.Linq;


public class MagnetController : MonoBehaviour {
  public PlayerController playerController;

  public AudioSource turnOnSfx;
  public ParticleSystem magneticFieldParticles;
  public ParticleSystem.MainModule magneticFieldParticlesMain;
  private ParticleSystem.ShapeModule magneticFieldParticlesShape;

  private float turnOnTimer = 0f; 
  private bool isTurningOn = false;
  public bool isOn = false; //For off, check if on AND isTurningOn/Extending are false

  
  private float extensionTimer = 0f;
  private bool isExtending = false; 


  public BoxCollider2D fieldForBots; 
  public BoxCollider2D fieldForWidgets;
  public BoxCollider2D fieldForMechanisms; 
  public BoxCollider2D fieldForJunk; 

  public TriggerController triggerForBots;
  public TriggerController triggerForWidgets;
  public TriggerController triggerForMechanisms;

  public Vector2 magnetPointOffset; 
   public Vector2 satchelPointOffset; 
  public GameObject junkBackstop;

  public AudioSource extensionLoop; 
  public AnimationCurve loopVolumeByTime;


  [Header("Turning Off")]
  public AudioSource turnOffSfx; 

  
  /// <summary>
  /// Only one bot is held at a time. It is let go when the magnet goes off, or when facing flips
  /// before it has snapped in.
  /// </summary>
  public BotController currentlyNettedEnemy = null; 
  private  List<WidgetController> currentlyNettedWidgets = new List<WidgetController>();
 

  private Vector2 linecastStart;
  private Vector2 linecastEnd;
  private RaycastHit2D hitBots;
  private RaycastHit2D hitWidgetsAndJunk;
  private RaycastHit2D hitMechanisms;

  public LayerMask layerMaskBots = ~0;
  public LayerMask layerMaskWidgetsAndJunk = ~0;
  public LayerMask layerMaskMechanisms = ~0;

  private float extensionProgressBots = 0f;
  private float extensionProgressWidgetsAndJunk = 0f;
  private float extensionProgressMechanisms = 0f;
  private float clampMax;
  private float distance;
  private float particleLifetime;

  [Header("Turning On")]
  public float turnOnTime = .75f;
 
  [Header("Magnetic Field")]
  public float minDistance = .1f; 
  public float maxDistance = 14f;
  public float extensionTime = .25f; 
   private Vector2 offset;
  private Vector2 size;


  private float facingMultiplier;
  [HideInInspector]
  public bool isFacingRight = true;


  /// <summary>
  /// Walks backwards so RemoveAt does not shift unread entries, and drops destroyed widgets, which
  /// compare equal to null in Unity. It returns a new list of the rest in reverse order.
  /// </summary>
  public List<WidgetController> getCurrentlyNettedWidgets () {
    List<WidgetController> returnWidgets = new List<WidgetController>();
    for ( int i = (currentlyNettedWidgets.Count - 1) ; i >= 0 ; i-- ) {
      if (currentlyNettedWidgets[i] == null )  {
        currentlyNettedWidgets.RemoveAt(i);
        
      } else {
        returnWidgets.Add(currentlyNettedWidgets[i]);
      } 
    }
    return(returnWidgets);
  }


  void Awake () {
    triggerForBots.enter += nettedBotHandler;
    triggerForWidgets.enter += nettedWidgetHandler;
    triggerForMechanisms.enter += nettedSwitchHandler;
  }


  void nettedBotHandler(Collider2D other) {
    // A bot is taken only when none is held and it allows magnetizing. Its y must also be within
    // 0.25 of the magnet's, and it must lie on the side the player faces.
    if (currentlyNettedEnemy == null) {
      BotController thisBot = other.gameObject.GetComponent<BotController>();
      if ( thisBot && thisBot.botObject.canBeMagnetized ) {
        // check facing direction to see if bot is in front or behind you  
        if ( other.gameObject.transform.position.y + 0.25 > this.gameObject.transform.position.y && 
             other.gameObject.transform.position.y - 0.25 < this.gameObject.transform.position.y ) {

          if ( other.gameObject.transform.position.x > this.gameObject.transform.position.x ) {
            if (isFacingRight == true) {
              currentlyNettedEnemy = thisBot;
            }
          } else {
            if (isFacingRight == false) {
              currentlyNettedEnemy = thisBot; 
            }
          }
        }

      }
    }
  }


  void nettedWidgetHandler(Collider2D other) {
    WidgetController thisWidget = other.GetComponent<WidgetController>();
    // Calling the getter first also prunes destroyed widgets, and Contains keeps each widget
    // listed once.
    if ( thisWidget && !getCurrentlyNettedWidgets().Contains(thisWidget) ) {
      currentlyNettedWidgets.Add(thisWidget);
    }
  }




  void nettedSwitchHandler( Collider2D other ) {
    // Only a switch on the facing side is flipped. One left of the magnet while facing left gets
    // switchToRight, one to the right while facing right gets switchToLeft, and a switch behind is
    // ignored.
    if ( other.transform.position.x < transform.position.x && isFacingRight == false  ) {
      other.GetComponentInParent<SwitchController>().switchToRight();
    } else if ( other.transform.position.x > transform.position.x && isFacingRight == true ) {
      other.GetComponentInParent<SwitchController>().switchToLeft();
    }
  }
  
  void Start () {
    magneticFieldParticlesMain = magneticFieldParticles.main;
    magneticFieldParticlesShape = magneticFieldParticles.shape;
  }

    void FixedUpdate () {
    setFacingDirection( playerController.facingRight );

    // Only one phase runs per step: charging or extending. When neither is active, the loop volume
    // is passed through DecayFloat.
    if (isTurningOn) {
      updateTurningOn();
    } else if (isExtending) {
      updateMagneticFields();
    } else {
      extensionLoop.volume = extensionLoop.volume.DecayFloat(1.5f, Time.deltaTime);
    }

    // A held bot is let go at the player's x as soon as isOn is false.
    if( currentlyNettedEnemy && !isOn ){
      currentlyNettedEnemy.MagnetRelease( playerController.gameObject.transform.position.x );
      currentlyNettedEnemy = null;
    }
  }


  void updateTurningOn () {
    // With turnOnTime 0.75 and a 0.02 fixed step, about 38 steps pass before the field starts;
    // Time.deltaTime in FixedUpdate returns the fixed step.
    if (turnOnTimer < turnOnTime) { //Magnet is still in the powering on charge-up phase
      turnOnTimer += Time.deltaTime;
    } else {
      beginExtendingField();
      extensionLoop.Play();
      Rumble.set( playerController.playerID, 0.2f, 0.1f, RumbleType.MAGNET_LOOP);
    }
  }

  /// <summary>
  /// Clears the charge state and enables the fields, backstop and particles, then sizes the fields
  /// within the same step.
  /// </summary>
  void beginExtendingField() {
    turnOnTimer = 0f; 
    isTurningOn = false;

    isExtending = true; 

    fieldForBots.gameObject.SetActive(true);
    fieldForWidgets.gameObject.SetActive(true);
    fieldForMechanisms.gameObject.SetActive(true);
    fieldForJunk.gameObject.SetActive(true);
    junkBackstop.SetActive(true);
    magneticFieldParticles.Play();

    updateMagneticFields();
  }


  void updateMagneticFields () {
    // Check distance to nearest object in each layermask
    Rumble.set( playerController.playerID, 0.15f, 0.1f, RumbleType.DEFAULT); 
    extensionTimer += Time.deltaTime;
    // Volume follows the curve over time since extending began; extensionTimer is reset only on
    // release.
    extensionLoop.volume = loopVolumeByTime.Evaluate(extensionTimer);
   

    // start point should be ground in front of sprocket
    linecastStart = (Vector2) transform.position + (Vector2.down * 0.25f);
    // The line runs maxDistance ahead of the magnet on its facing side, 0.25 below it. Each of the
    // three casts returns the first collider on its own mask.
    linecastEnd = (Vector2) transform.position + (Vector2.right * (this.isFacingRight ? 1 : -1)
      *  maxDistance) + (Vector2.down * 0.25f);

    hitBots = Physics2D.Linecast(linecastStart, linecastEnd, layerMaskBots);
    hitWidgetsAndJunk = Physics2D.Linecast(linecastStart, linecastEnd, layerMaskWidgetsAndJunk);
    hitMechanisms = Physics2D.Linecast(linecastStart, linecastEnd, layerMaskMechanisms);
    Debug.DrawLine( linecastStart, linecastEnd, Color.yellow );
   


    // evaluate based on bots
    if ( hitBots.collider != null ){
      // Progress is the hit distance as a fraction of maxDistance. Clamping maxDistance into
      // 0..clampMax yields clampMax while clampMax is below maxDistance, so a hit 7 units away
      // with maxDistance 14 gives 0.5.
      distance = Vector2.Distance(hitBots.point, transform.position);
      clampMax = distance / maxDistance;
      extensionProgressBots = Mathf.Clamp(maxDistance, 0, clampMax);
     
    } else {
      distance = maxDistance;
      extensionProgressBots = 1;
    }
    setFieldProgress(fieldForBots, extensionProgressBots, magnetPointOffset); //Update magnet box based on "progress". 


       // evaluate based on widgets and junk
    if ( hitWidgetsAndJunk.collider != null ){
      distance = Vector2.Distance(hitWidgetsAndJunk.point, transform.position);
      clampMax = distance / maxDistance;
      extensionProgressWidgetsAndJunk = Mathf.Clamp(maxDistance, 0, clampMax);
    } else {
      distance = maxDistance ;
      extensionProgressWidgetsAndJunk = 1f;
    }
    setFieldProgress(fieldForWidgets, extensionProgressWidgetsAndJunk, Vector2.zero); //Update magnet box based on "progress". 
    setFieldProgress(fieldForJunk, extensionProgressWidgetsAndJunk, Vector2.zero); //Update magnet box based on "progress". 


    // evaluate based on switches
    if ( hitMechanisms.collider != null ){
      distance = Vector2.Distance(hitMechanisms.point, transform.position);
      clampMax = distance / maxDistance;
      extensionProgressMechanisms = Mathf.Clamp(maxDistance, 0, clampMax);
      
    } else {
      distance = maxDistance;
      extensionProgressMechanisms = 1;
    }
    setFieldProgress(fieldForMechanisms, extensionProgressMechanisms, magnetPointOffset ); //Update magnet box based on "progress". 


    // Visualize the particles' travel distance
    magneticFieldParticlesShape.radius = distance - 0.05f;
    particleLifetime = extensionProgressWidgetsAndJunk * 0.7f;
    magneticFieldParticlesMain.startLifetime = particleLifetime;

    // snap to nettings
      if (currentlyNettedEnemy != null ) {
          // The whole offset is multiplied by facingMultiplier, so facing left negates both its x
          // and its y.
          currentlyNettedEnemy.Magnetize( (Vector2) transform.position + magnetPointOffset * facingMultiplier);
      }
      
      foreach ( WidgetController thisWidget in getCurrentlyNettedWidgets() ) {
        thisWidget.Magnetize( (Vector2) transform.position + satchelPointOffset * facingMultiplier );
      }
  }


  /// <summary>
  /// Stretches a box out from the magnet. With progress 0.5, minDistance 0.1 and maxDistance 14
  /// facing right, size.x is 7.05 and offset.x is 3.525, half the width, so the near edge sits at
  /// the magnet. Facing left negates offset.x, and progress is clamped to 0..1 first.
  /// </summary>
  public void setFieldProgress(BoxCollider2D box, float progress, Vector2 objectOffset ) { 
    //progress is 0-1
    progress = Mathf.Clamp01(progress);
    offset = box.offset;
    offset.x = Mathf.Lerp(minDistance * 0.5f * facingMultiplier, 
      maxDistance * 0.5f * facingMultiplier, progress); 
    offset.y = box.offset.y;
    box.offset = offset;
    size = box.size;
    size.x = Mathf.Lerp(minDistance, maxDistance, progress);
    box.size = size;
  }



  /// <summary>
  /// A charge-up starts only when the magnet is neither charging nor extending; a repeat press just
  /// updates facing.
  /// </summary>
  public void startPressingButtonHandler( bool isFacingRight = true ) {
    setFacingDirection( isFacingRight );
    if(!isTurningOn && !isExtending){
      Rumble.set( playerController.playerID, 0.5f, 0.1f, RumbleType.MAGNET_START);
      isTurningOn = true;
      isOn = true;
      turnOnSfx.Play();
    }
  }


  /// <summary>
  /// Resets every flag and timer and disables the fields and backstop, so the next press starts a
  /// fresh charge-up. Netted widgets are cleared, and the held bot goes in the next FixedUpdate
  /// because isOn is false. The off sound plays only if the field had extended.
  /// </summary>
  public void releaseButtonHandler() {
    if (isExtending) {
      turnOffSfx.Play();
    }

    magneticFieldParticles.Stop();
    
    isOn = false;
    isTurningOn = false; 
    isExtending = false;
    turnOnTimer = 0;
    extensionTimer = 0;
    extensionLoop.Stop();

    Rumble.set( playerController.playerID, 0f, 0.1f, RumbleType.MAGNET_END);

    fieldForBots.gameObject.SetActive(false);
    fieldForWidgets.gameObject.SetActive(false);
    fieldForMechanisms.gameObject.SetActive(false);
    fieldForJunk.gameObject.SetActive(false);
    junkBackstop.SetActive(false);
    currentlyNettedWidgets.Clear();
  }


  private void setFacingDirection(bool _isFacingRight) {
    // This didn't work well to fix the magnet grabbing widgets behind the player when switching directions mid-swing.
    // In this specific case, nettedWidgetHandler is getting called one or more times AFTER this.
    if (isFacingRight != _isFacingRight ) {
      // Widgets netted on the old side are dropped, and an unsnapped bot is released; a bot
      // already snapped stays held through the turn.
      currentlyNettedWidgets.Clear();
      
      // For reasons unknown, this is just not always being called here. Probably
      // because it is on the other side of Sprocket or something. So we make sure it is.
      if ( currentlyNettedEnemy && !currentlyNettedEnemy.snappedToMagnet){ 
        currentlyNettedEnemy.MagnetRelease( playerController.gameObject.transform.position.x );
        currentlyNettedEnemy = null;
      } 
      
    }

    this.isFacingRight = _isFacingRight;
    facingMultiplier = (isFacingRight ? 1f : -1f);

    // update particle shape rotation
    if (isFacingRight) {
      magneticFieldParticlesShape.rotation = new Vector3( 0, 0, 0 );
    } else {
      magneticFieldParticlesShape.rotation = new Vector3( 0, 0, 165 );
    }

    // update junk backstop
    if(isFacingRight) {
      // The backstop and the junk field always get opposite force angles, which swap when facing
      // flips.
      junkBackstop.GetComponent<AreaEffector2D>().forceAngle = 0; 
      fieldForJunk.GetComponent<AreaEffector2D>().forceAngle = 180; 
    } else {
      junkBackstop.GetComponent<AreaEffector2D>().forceAngle = 180; 
      fieldForJunk.GetComponent<AreaEffector2D>().forceAngle = 0; 
    }

  }  
}
