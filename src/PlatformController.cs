/*
 * Widget preprocessing makes a platform non-static unless it sits directly under "Level Geometry",
 * or has no parent, and then disables the component. shadowFitter fits the four SFPolygon vertices
 * to the sprite, inset 0.1 on every side.
 */
using UnityEngine;

public class PlatformController: MonoBehaviour, IWidgetSatchelPreprocessable
{
    private SpriteRenderer spriteRenderer;
    public bool castShadow;
    public bool validateTrigger;

    [Header("Colors")]
    public Color noShadowColor;
    public Color hasShadowColor;
    public Color botEntangledColorNoShadow;
    public Color botEntangledColorHasShadow;

    private SFPolygon shadow;

    public bool useFitter = true;

    public void preprocessHandler()
    {
        // A parentless platform keeps its static flag; only a parent with another name clears it.
        if(transform.parent && transform.parent.name != "Level Geometry")
        {
            this.gameObject.isStatic = false;
        }
        
        this.enabled = false;
    }

    private void OnValidate()
    {
    }

    private void shadowFitter()
    {
        // Both a SpriteRenderer and an SFPolygon must exist, and the polygon must already have at
        // least four vertices.
        if(GetComponent<SpriteRenderer>() != null && GetComponent<SFPolygon>())
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            shadow = GetComponent<SFPolygon>();
            // The rectangle runs right and down from the origin. A 3×2 sprite gives (0.1,-0.1),
            // (2.9,-0.1), (2.9,-1.9) and (0.1,-1.9).
            shadow.verts[0] = new Vector2(.1f, -.1f);
            shadow.verts[1] = new Vector2(spriteRenderer.size.x - .1f, -.1f);
            shadow.verts[2] = new Vector2(spriteRenderer.size.x - .1f, -spriteRenderer.size.y + 0.1f);
            shadow.verts[3] = new Vector2(.1f,  -spriteRenderer.size.y + 0.1f);
        }
    }
}
