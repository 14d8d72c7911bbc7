/*
 * Switches two object lists when a collider carrying a SpecialObjectIdentifier with a matching
 * specialObjectID enters this trigger, and reverses them on exit only if revertObjectsOnExit is
 * set. On the first OnEnable of each loaded instance the activated objects are hidden; setup is
 * not serialized, so a freshly loaded instance hides them again. preprocessHandler hides the
 * SpriteRenderer, which must exist on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialObjectActivateOnEnter : MonoBehaviour, IWidgetSatchelPreprocessable
{
    public int specialObjectID;
    [SerializeField, Tooltip("Set this to true to revert active objects inactive and visa versa when special object leaves the area.")]
    private bool revertObjectsOnExit;

    [SerializeField]
    private List<GameObject> activatedObjects = new List<GameObject>();
    [SerializeField]
    private List<GameObject> deactivatedObjects = new List<GameObject>();
    private bool setup;

    public void preprocessHandler()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }

    void OnEnable()
    {
        if (!setup)
        {
            foreach (GameObject go in activatedObjects)
            {
                if (go != null)
                    go.SetActive(false);
            }

            setup = true;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Identifiers on the other object and its active children are searched; each match repeats
        // the same switching, and non-matching IDs are ignored.
        SpecialObjectIdentifier[] soids = other.GetComponentsInChildren<SpecialObjectIdentifier>();

        foreach (SpecialObjectIdentifier soid in soids)
        {
            if (soid != null && soid.specialObjectID == specialObjectID)
            {

                // SetActive is called without checking the current state, and an object listed in
                // both lists ends up inactive.
                foreach (GameObject go in activatedObjects)
                {
                    if (go != null)
                        go.SetActive(true);
                }

                foreach (GameObject go in deactivatedObjects)
                {
                    if (go != null)
                        go.SetActive(false);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (revertObjectsOnExit)
        {
            SpecialObjectIdentifier[] soids = other.GetComponentsInChildren<SpecialObjectIdentifier>();

            foreach (SpecialObjectIdentifier soid in soids)
            {
                if (soid != null && soid.specialObjectID == specialObjectID)
                {

                    foreach (GameObject go in activatedObjects)
                    {
                        if (go != null)
                            go.SetActive(false);
                    }

                    foreach (GameObject go in deactivatedObjects)
                    {
                        if (go != null)
                            go.SetActive(true);
                    }
                }
            }
        }
    }
}
