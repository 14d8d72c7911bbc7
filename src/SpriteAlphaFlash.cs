using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blinks a set of sprites by switching their alpha between 0 and 1 on a timer. It also sets their
/// sorting layer and mask interaction as a group. setFlashing(true) starts a coroutine that
/// restarts itself, and setFlashing(false) stops it and restores full alpha.
/// </summary>
public class SpriteAlphaFlash : MonoBehaviour
{

    public List<SpriteRenderer> SpritesAffected = new List<SpriteRenderer>();
    public float ratePerSecond = 20;

    private bool isFlashing;
    private Color tempColor = new Color(0, 0, 0, 0);
    private bool setNextToOff = true;

    [SerializeField]
    private GameObject scamperParticles;

    private int count;

    public void setFlashing(bool newState)
    {
        isFlashing = newState;

        if (isFlashing)
        {
            // Makes the first toggle always hide the sprites.
            setNextToOff = true;
            StartCoroutine(Flash());
        }
        else
        {
            StopAllCoroutines();
            // Restores alpha so the sprites are not left hidden in the middle of a blink.
            SetAlpha(1);
            count = 0;
        }
    }

    private IEnumerator Flash()
    {
        // At the default rate of 20 per second, each toggle waits 0.05 s, so a full hide-and-show
        // cycle takes 0.1 s.
        yield return new WaitForSeconds(1 / ratePerSecond);

        count++;

        SetAlpha(setNextToOff ? 0 : 1);
        setNextToOff = !setNextToOff;

        // Starts the next step as a new coroutine, so the blinking goes on until StopAllCoroutines
        // is called.
        StartCoroutine(Flash());
    }

    private void SetAlpha(float newAlpha)
    {
        foreach (SpriteRenderer sprite in SpritesAffected)
        {
            // Only the alpha changes, and each sprite keeps its own RGB.
            tempColor = sprite.color;
            tempColor.a = newAlpha;
            sprite.color = tempColor;
        }
    }

    public void setSpriteLayer(string newLayer = "Player")
    {
        foreach (SpriteRenderer sprite in SpritesAffected)
        {
            sprite.sortingLayerName = newLayer;
        }

        // Moving to this layer also hides the scamper particles; switching to other layers does
        // not turn them back on.
        if (newLayer == "Backgrounded Player")
        {
            scamperParticles.SetActive(false);
        }
    }

    public void setMaskInteraction(SpriteMaskInteraction spriteMaskInteraction = SpriteMaskInteraction.None)
    {
        foreach (SpriteRenderer sprite in SpritesAffected)
        {
            sprite.maskInteraction = spriteMaskInteraction;
        }
    }
}
