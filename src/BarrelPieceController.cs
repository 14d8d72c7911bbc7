/*
 * Awards mischief when a barrel piece hits junk, after the base junk collision handling, up to a
 * per-piece limit counted in status.touchCount.
 */
using DigitalRuby.Tween;
using UnityEngine;

public class BarrelPieceController : JunkController {
    protected override void OnCollisionEnter2D(Collision2D collision) {
        base.OnCollisionEnter2D(collision);
        if (collision.collider.tag == "Junk" && status.touchCount < MischiefManager.staticGameValuesObject.mischiefJunkBarrelPieceLimit) {
            status.touchCount++;
            MischiefManager.awardMischief(MischiefManager.staticGameValuesObject.junkBarrelPiecesHitJunk * WidgetSatchelUtilities.mischiefMultiplier(guid));
        }
    }
}
