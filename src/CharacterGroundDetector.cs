/*
 * Each physics step, casts a row of evenly spaced parallel lines centered on this object along
 * dir, sets hitTerrain when any line hits terrainMask geometry beyond a tiny distance, and records
 * the hit object's y position.
 */
using UnityEngine;
using SuperFunctions;

public class CharacterGroundDetector : MonoBehaviour
{
    public PlayerController owner;
    [HideInInspector]
    public bool hitTerrain;

    /// <summary>
    /// A mask of -1 sets every layer bit, so all layers count as terrain.
    /// </summary>
    public LayerMask terrainMask = -1;
    public Vector2 dir = Vector2.down;
    public int numLinecasts;
    public float totalWidth;
    public float castLength;

    public bool DrawDebugLine = true;

    public float groundYPosition;


    private void FixedUpdate()
    {
        // Reset every step so the flag reflects only this step's casts.
        hitTerrain = false;
        // For example, totalWidth 2 with 3 casts gives a start offset of -1 and spacing 2/2 = 1,
        // so the casts sit at x offsets -1, 0 and 1.
        Vector2 startPos = transform.position + new Vector3(-0.5f * totalWidth, 0);


        for (int i = 0; i < numLinecasts; i++)
        {
            // Spaces the casts evenly across totalWidth; a single cast starts at the left edge.
            Vector2 startLinePos = startPos + new Vector2((totalWidth / Mathf.Max(1, numLinecasts - 1)) * i, 0);
            Vector2 endLinePos = startLinePos + (dir.normalized) * castLength;
            if (DrawDebugLine)
            {
                Debug.DrawLine(startLinePos, endLinePos, Color.white);
            }

            //Linecast
            RaycastHit2D hit = Physics2D.Linecast(startLinePos, endLinePos, terrainMask);
            if (hit.collider != null)
            {
                // A hit at near-zero distance, such as one starting inside a collider, does not
                // set hitTerrain, although groundYPosition is still updated.
                if (hit.distance > 0.001f)
                {
                    hitTerrain = true;
                }
                // This is the y of the hit object's transform rather than the hit point, and the
                // last hitting cast in the loop wins.
                groundYPosition = hit.transform.position.y;
            }
        }



    }

}
