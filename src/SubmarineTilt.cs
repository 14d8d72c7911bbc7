/*
 * Tilts an object around the z axis by how fast it moves, smoothed over recent frames. Each frame
 * while the sprite is visible, SetRotation turns the move since the last measurement into a tilt.
 * It keeps a weighted average of the last 60 tilts and applies it, plus any shaker rotation,
 * either to the transform or through the Rigidbody2D. Leaving view resets the rotation, and
 * becoming visible resets the reference position.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubmarineTilt : MonoBehaviour
{
    [Range(-10f, 10f)]
    public float moveTilt;
    [SerializeField]
    private bool tiltX = true;
    [SerializeField]
    private bool tiltY;
    protected Vector2 lastPosition;
    [Range(0f, 1f)]
    public float lastPositionSmoothing = 0.6f;
    [Range(-5f, 5f)]
    public float xTiltMultiplier = 1f;
    public bool reverseWhenMovingRight;
    [Range(0f, 1f)]
    public float tiltSmoothing = 0.9f;
    public ObjectShaker objectShaker;
    [SerializeField] private bool useAbsoluteValues;
    public float tiltCap = 999999f;
    [SerializeField] private bool useRidgidbody;
    public bool reverse;
    [SerializeField, HideInInspector] private Rigidbody2D body;

    public Transform tiltedTransform;
    public SpriteRenderer spriteRenderer;
    protected List<float> lastTilts = new List<float>();
    private float tilt;
    private float xDist;
    private float yDist;
    private float avg;
    private float finalTilt;

    private void Start()
    {
        // The body is fetched only when useRidgidbody is on, and the rigidbody branch in
        // SetRotation relies on that.
        if (useRidgidbody)
            body = GetComponent<Rigidbody2D>();
        if (tiltedTransform == null)
            tiltedTransform = transform;

        lastPosition = tiltedTransform.position;
    }

    private void Update()
    {
        // The tilt is only updated while spriteRenderer is assigned and visible.
        if (spriteRenderer && spriteRenderer.isVisible)
        {
            SetRotation();
        }
    }

    private void OnBecameVisible()
    {
        // Resets the reference point so that movement while off-screen is not read as one large
        // jump. It is the tilted transform that SetRotation measures.
        lastPosition = (tiltedTransform ? tiltedTransform : transform).position;
    }

    private void OnBecameInvisible()
    {
        if (tiltedTransform)
            tiltedTransform.rotation = Quaternion.identity;
    }

    private void SetRotation()
    {
        if (tiltedTransform != null && Time.fixedDeltaTime > 0)
        {
            tilt = 0;
            // Uses the distance since the last measured frame, divided by Time.fixedDeltaTime, as
            // a speed. The guard above keeps the divisor above zero.
            xDist = ((tiltedTransform.position.x - lastPosition.x) / Time.fixedDeltaTime);
            yDist = ((tiltedTransform.position.y - lastPosition.y) / Time.fixedDeltaTime);
            // With a positive moveTilt, moving right gives a negative angle, which in Unity 2D is
            // clockwise.
            if (tiltX) tilt += (-xDist * moveTilt) * xTiltMultiplier;
            if (tiltY) tilt += (-yDist * moveTilt);

            // Keeps at most 60 samples by dropping the oldest one.
            if (lastTilts.Count >= 60)
                lastTilts.RemoveAt(0);
            lastTilts.Add(tilt);

            avg = 0;
            finalTilt = 0;
            // Walks from oldest to newest. Each step adds 1 to the weight sum and the sample to
            // the total, then scales both by tiltSmoothing. Sample a therefore gets weight
            // tiltSmoothing^(n−a), so older samples fade. For example, with 0.9 and samples [10,
            // 20], the weights are 0.81 and 0.9, the sum is 1.71, the total is 26.1 and the
            // average is about 15.3.
            for (int a = 0; a < lastTilts.Count; a++)
            {
                avg++;
                finalTilt += lastTilts[a];
                avg *= tiltSmoothing;
                finalTilt *= tiltSmoothing;
            }
            finalTilt /= avg;
            // Clamp, absolute value and reversal apply in that order, so reverse combined with
            // useAbsoluteValues gives a tilt of zero or less.
            finalTilt = Mathf.Clamp(finalTilt, -tiltCap, tiltCap);

            if (useAbsoluteValues)
                finalTilt = Mathf.Abs(finalTilt);
            if (reverse) finalTilt = -finalTilt;

            if (!useRidgidbody)
            {
                // Resets the rotation first because Rotate adds to the current rotation; the angle
                // is in degrees.
                tiltedTransform.rotation = Quaternion.identity;
                tiltedTransform.Rotate(0, 0, finalTilt + (objectShaker == null ? 0 : objectShaker.CurRotation()));
            }
            else
            {
                body.MoveRotation(finalTilt + (objectShaker == null ? 0 : objectShaker.CurRotation()));
            }
            // Stored only when a tilt was computed, so the next speed is measured from this frame.
            lastPosition = tiltedTransform.position;
        }
    }


}
