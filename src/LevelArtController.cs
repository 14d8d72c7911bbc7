/*
 * Edit-mode art component that stores a tile style and width and sets its SpriteRenderer sorting
 * order from its height and layerOrderPlusPlus. preprocessHandler turns the component off and
 * marks the object non-static, unless the object sits under a parent named Foreground Art.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelArtController : LevelSkinnableArt, IWidgetSatchelPreprocessable
{
    [Space(10)]
    [Header("Layer Order")]
    [Range(0, 8)]
    public int layerOrderPlusPlus;
    public bool sendToBack;
    [Tooltip("Check this to force all Objects to run thier layerOrder, regardless of selection status (Do not leave it on!)")]
    public static bool selectAll;
    public bool _selectAll;

    public void preprocessHandler ()
    {
        if (transform.parent.name != "Foreground Art")
        {
            gameObject.isStatic = false;
        }
        enabled = false;
    }

    [Header("Tile")]
    public ArtStyle style = ArtStyle.B;
    [Range (1, 3)]
    public int tileWidth = 1;

    protected override void Awake ()
    {
        base.Awake();
    }

    override public void validationHandler ()
    {
        base.validationHandler ();
    }

    void updateSprite(bool force = false)
    {
    }

    public void selectAllHandler ()
    {
        if (sendToBack)
        {
            // Art sent to the back sorts far below everything else: layerOrderPlusPlus 3 gives
            // -9970.
            GetComponent <SpriteRenderer> ().sortingOrder = layerOrderPlusPlus * 10 - 10000;
        }
        else
        {
            // Height dominates, the layer adds tens, and the cast truncates toward zero: y 12.3
            // with layer 2 gives 69, so art placed higher draws over art placed lower.
            GetComponent <SpriteRenderer> ().sortingOrder = (int)(gameObject.transform.position.y * 4 + (layerOrderPlusPlus * 10));
        }
    }

    void turnOffSelectAll ()
    {
        selectAll = false;
    }

    public enum ArtStyle
    {
        A = 0,
        B = 1,
        C = 2,
        D = 3,
        E = 4,
        G = 5,
        subfloor = 6,
    }
}
