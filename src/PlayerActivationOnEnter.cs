/*
 * Switches two lists of objects when any 2D collider enters this trigger: entering turns
 * activatedObjects on and deactivatedObjects off, and leaving undoes that only when revertOnExit
 * is set. Before play the activated objects are hidden, either by preprocessHandler, which records
 * it in the serialized setup flag, or by OnEnable while that flag is still false;
 * dontTurnOffActivatedObjectAtStart skips this hiding. Both paths also hide the spriteRenderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerActivationOnEnter : MonoBehaviour, IWidgetSatchelPreprocessable
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    public bool dontTurnOffActivatedObjectAtStart;

    public bool revertOnExit;

    [HideInInspector, SerializeField]
    private bool setup;

    public void preprocessHandler()
    {
        if (!dontTurnOffActivatedObjectAtStart && gameObject.activeInHierarchy)
        {
            foreach (GameObject go in activatedObjects)
            {
                if (go != null)
                    go.SetActive(false);
            }

            setup = true;
        }

        if (spriteRenderer)
            spriteRenderer.enabled = false;
    }

    void OnEnable()
    {
        if (!dontTurnOffActivatedObjectAtStart && gameObject.activeInHierarchy && !setup)
        {
            foreach (GameObject go in activatedObjects)
            {
                if (go != null)
                    go.SetActive(false);
            }
        }

        if (spriteRenderer)
            spriteRenderer.enabled = false;
    }

    [SerializeField]
    private List<GameObject> deactivatedObjects = new List<GameObject>();
    [SerializeField]
    private List<GameObject> activatedObjects = new List<GameObject>();

    // Appear/Activated Objects Functions
    public void activate()
    {
        // Activated objects are switched on before deactivated ones are switched off, so an object
        // listed in both lists ends up inactive.
        foreach (GameObject go in activatedObjects)
        {
            if (go != null && !go.activeSelf)
                go.SetActive(true);
        }

        foreach (GameObject go in deactivatedObjects)
        {
            if (go != null && go.activeSelf)
                go.SetActive(false);
        }
    }

    public void deactivate()
    {
        // Without revertOnExit, leaving the trigger changes nothing, so activated objects stay on.
        if (revertOnExit)
        {
            foreach (GameObject go in activatedObjects)
            {
                if (go != null && go.activeSelf)
                    go.SetActive(false);
            }

            foreach (GameObject go in deactivatedObjects)
            {
                if (go != null && !go.activeSelf)
                    go.SetActive(true);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        activate();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        deactivate();
    }
}
