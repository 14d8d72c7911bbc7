/*
 * On Awake, creates two half-scale direction enforcers from a prefab, one at each side of the
 * platform. Each points back toward the platform: the left one RIGHT, the right one LEFT.
 */
using UnityEngine;

public class PlatformBotContainer : MonoBehaviour
{
    private BotController bot;
    public GameObject BotDirectionEnforcerPrefab;

    private GameObject leftEnforcerGameObject;
    private GameObject rightEnforcerGameObject;
    private BotDirectionEnforcer leftEnforcer;
    private BotDirectionEnforcer rightEnforcer;

    private void Awake()
    {
        // This Instantiate overload gives no parent, so each enforcer is created at the top of the
        // scene hierarchy.
        leftEnforcerGameObject = Instantiate(BotDirectionEnforcerPrefab, this.transform.position, Quaternion.identity);
        leftEnforcer = leftEnforcerGameObject.GetComponent<BotDirectionEnforcer>();

        rightEnforcerGameObject = Instantiate(BotDirectionEnforcerPrefab, this.transform.position, Quaternion.identity);
        rightEnforcer = rightEnforcerGameObject.GetComponent<BotDirectionEnforcer>();

        leftEnforcer.direction = Direction.RIGHT;
        rightEnforcer.direction = Direction.LEFT;

        leftEnforcerGameObject.transform.localScale *= 0.5f;
        rightEnforcerGameObject.transform.localScale *= 0.5f;

        // Translate uses the enforcer's own axes, which match world axes under identity rotation
        // and are unaffected by its scale. The enforcers end up 0.25 left of and 1.25 right of the
        // platform origin, 0.5 up.
        leftEnforcerGameObject.transform.Translate(-0.25f, 0.5f, 0f);
        rightEnforcerGameObject.transform.Translate(1.25f, 0.5f, 0f);
    }
}
