using UnityEngine;

public class JumpTester : MonoBehaviour
{
    public SatchelWeight satchelWeight;
    public PlayerController sprocket;
    public SpriteRenderer platformCollider;

    /// <summary>
    /// Platform height for each satchel weight, from 5.0 for EMPTY down to 0.75 for SOO_HVVVVY; any
    /// other value leaves it as it is.
    /// </summary>
    void changeHeight(){
        if(satchelWeight == SatchelWeight.EMPTY){
            platformCollider.size = new Vector2(1, 5.0f);
        }else if(satchelWeight == SatchelWeight.BOUYANT){
            platformCollider.size = new Vector2(1, 4.75f);
        }else if(satchelWeight == SatchelWeight.SLIGHT){
            platformCollider.size = new Vector2(1, 4.25f);
        }else if(satchelWeight == SatchelWeight.WEIGHTED){
            platformCollider.size = new Vector2(1, 3.25f);
        }else if(satchelWeight == SatchelWeight.AMPLE){
            platformCollider.size = new Vector2(1, 2.25f);
        }else if(satchelWeight == SatchelWeight.HVVVVY){
            platformCollider.size = new Vector2(1, 1.25f);
        }else if(satchelWeight == SatchelWeight.SOO_HVVVVY){
            platformCollider.size = new Vector2(1, 0.75f);
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        // Resizes only when the GameManager weight changes.
        if(satchelWeight != GameManager.satchelWeight){
            satchelWeight = GameManager.satchelWeight;
            changeHeight();
        }
    }
}
