/*
 * Junk object that, after the base junk handling, breaks apart when a collider tagged Explosion
 * enters. Breaking reveals the optional trinket, detached and upright, with its collider enabled
 * and drawn on the Widgets layer. It then shows the detached pieces, deactivates itself and plays
 * its break sound.
 */
using UnityEngine;

public class YBoxController : JunkController
{
    public GameObject trinket;

    public SpriteRenderer trinketSprite;

    public GameObject pieces;

    public AudioClip breakApartSound;

    public void breakApart()
    {
        makeTrinketAvailable();

        pieces.SetActive(true);
        // Unparented first, because deactivating this object below would also hide its children.
        pieces.transform.parent = null;

        gameObject.SetActive(false);

        audioSource.PlayOneShot(breakApartSound);
    }

    private void makeTrinketAvailable()
    {
        // Without a trinket, breaking only shows the pieces; the same unparenting keeps the
        // trinket visible after this object is deactivated.
        if (trinket != null)
        {
            trinket.gameObject.SetActive(true);
            trinket.transform.parent = null;
            trinket.transform.eulerAngles = Vector3.zero;
            trinketSprite.sortingLayerName = "Widgets";
            trinket.GetComponent<CircleCollider2D>().enabled = true;
        }

    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        if (other.gameObject.tag == "Explosion")
        {
            breakApart();
        }
    }
}
