/*
 * Snaps a sprite's position and size to grids and resets its scale and rotation, with each step in
 * its own private method. Start disables the component once play begins.
 */
using UnityEngine;

public class SubfloorController : MonoBehaviour
{
    public bool snapPosition = true;
    public bool snapSize = true;
    public bool lockAllOtherProperties = true;

    [Space(10)]
    [Header("Position")]
    public float snapX = 0.5f;
    public float snapY = 0.25f;

    [Space(10)]
    [Header("Size")]
    public float snapHeight = 0.25f;
    public float snapWidth = 1f;

    void Start()
    {
        enabled = false;
    }

    void Snap()
    {
        Vector3 newPosition = gameObject.transform.position;
        newPosition.x = RoundX(newPosition.x);
        newPosition.y = RoundY(newPosition.y);
        gameObject.transform.position = newPosition;
    }

    void ScaleSnap()
    {
        // Works on SpriteRenderer.size, so it changes the drawn size, not the transform scale.
        Vector2 newSize = GetComponent<SpriteRenderer>().size;
        newSize.x = RoundWidth(newSize.x);
        newSize.y = RoundHeight(newSize.y);
        GetComponent<SpriteRenderer>().size = newSize;
    }

    void LockProperties()
    {
        if (gameObject.transform.localScale != Vector3.one)
        {
            gameObject.transform.localScale = Vector3.one;
        }

        // Any nonzero x, y or z component of the quaternion means some rotation, which is reset to
        // identity.
        if (gameObject.transform.rotation.x != 0 || gameObject.transform.rotation.y != 0 || gameObject.transform.rotation.z != 0)
        {
            gameObject.transform.rotation = Quaternion.identity;
        }
    }

    float RoundX(float input)
    {
        // Rounds to the nearest multiple: with snapX 0.5, x 1.3 gives 1.3 / 0.5 = 2.6, rounded to
        // 3, so 1.5. Mathf.Round sends exact halves to the even number.
        return snapX * Mathf.Round(input / snapX);
    }

    float RoundY(float input)
    {
        return snapY * Mathf.Round(input / snapY);
    }

    float RoundWidth(float input)
    {
        return snapWidth * Mathf.Round(input / snapWidth);
    }

    float RoundHeight(float input)
    {
        return snapHeight * Mathf.Round(input / snapHeight);
    }
}
