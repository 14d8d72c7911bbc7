using UnityEngine;

public class JunkAttackController : MonoBehaviour
{
    private AreaEffector2D areaEffector2D;
    public PlayerController playerController;

    private void Start()
    {
        areaEffector2D = GetComponent<AreaEffector2D>();
    }

    private void FixedUpdate()
    {
        // Angles mirror around vertical: 75 tilts right of up, 105 tilts left by the same amount.
        if (playerController.facingRight)
        {
            areaEffector2D.forceAngle = 75f;
        } else
        {
            areaEffector2D.forceAngle = 105f;
        }
    }
}
