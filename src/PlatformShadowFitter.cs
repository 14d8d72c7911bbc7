/*
 * Runs in edit mode too. shadowFitter fits the object's SFPolygon to its sprite as a rectangle
 * inset 0.1 from each edge, extending right and down from the origin, then calls _FlipInsideOut on
 * the polygon.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformShadowFitter : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public Origin origin = Origin.TOP_LEFT;
    public bool hasShadow;

    private void OnValidate()
    {
    }

    private void shadowFitter()
    {
        // A parentless object clears the cached renderer, but the next check sets it again when a
        // SpriteRenderer exists. The clearing only matters when there is none, and then the
        // vertices stay as they are.
        if(transform.parent == null)
        {
            spriteRenderer = null;
        }

        if(GetComponent<SpriteRenderer>() != null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        if(spriteRenderer != null)
        {
            GetComponent<SFPolygon>().verts[0] = new Vector2(.1f, -.1f);
            GetComponent<SFPolygon>().verts[1] = new Vector2(spriteRenderer.size.x - .1f, -.1f);
            GetComponent<SFPolygon>().verts[2] = new Vector2(spriteRenderer.size.x - .1f, -spriteRenderer.size.y + 0.1f);
            GetComponent<SFPolygon>().verts[3] = new Vector2(.1f,  -spriteRenderer.size.y + 0.1f);
        }

        // The flip runs even when the vertices were not rewritten.
        GetComponent<SFPolygon>()._FlipInsideOut();
    }
}
