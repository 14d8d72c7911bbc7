/*
 * Decides which button prompts a selected menu item shows. preprocessHandler resolves the prompt
 * assets in promptsToEnable to the matching ButtonPromptController objects under the
 * PromptsController and caches their GameObjects. OnSelect compares that cache with the prompts
 * that are active now, and asks the PromptsController to switch only when they differ or a forced
 * change is pending. promptAddRemoveHandler edits the asset list and rebuilds the cache, so the
 * next OnSelect uses the current list.
 */
using System.Linq;

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButtonPromptController : MonoBehaviour, ISelectHandler, IDeselectHandler, IWidgetSatchelPreprocessable
{
    public PromptsController promptsController;

    [HideInInspector]
    public List<GameObject> promptsToEnableGameObjects;
    public List<ButtonPromptObject> promptsToEnable;

    private ButtonPromptController[] promptControllers;

    public void preprocessHandler()
    {
        // Rebuilt from scratch on each call, so removed prompts drop out of the cache.
        promptsToEnableGameObjects = new List<GameObject>();

        if (!promptsController)
        {
            // With no PromptsController assigned, it uses the first one under the parent
            // MenuScreenController; with no such parent the chained call throws.
            promptsController = gameObject.GetComponentInParent<MenuScreenController>().GetComponentInChildren<PromptsController>();
        }

        // Passing true includes inactive children, so prompts that are hidden now are matched too.
        promptControllers = promptsController.GetComponentsInChildren<ButtonPromptController>(true);

        foreach (var promptController in promptControllers)
        {
            if (promptsToEnable.Contains(promptController.buttonPromptObject))
            {
                promptsToEnableGameObjects.Add(promptController.gameObject);
            }
        }
    }

    public void OnSelect(BaseEventData baseEventData = null)
    {
        var enabledChildrenCount = 0;
        List<GameObject> enabledChildren = new List<GameObject>();

        // Only direct children of the prompts container count, and only those whose own active
        // flag is set.
        foreach (Transform child in promptsController.transform)
        {
            if (child.gameObject.activeSelf)
            {
                enabledChildren.Add(child.gameObject);

                if (promptsToEnableGameObjects.Contains(child.gameObject))
                {
                    enabledChildrenCount++;
                }
            }
        }

        // Example: the cache holds prompts A and B, and A, B and C are active.
        // enabledChildrenCount is 2 and matches, but enabledChildren.Count is 3, so the prompts
        // change. An empty cache changes nothing unless forceChange is set, and forceChange is
        // cleared so it applies to one selection only.
        if (promptsController.forceChange || (promptsController && promptsToEnableGameObjects.Count > 0 && (enabledChildrenCount != promptsToEnableGameObjects.Count || enabledChildren.Count != promptsToEnableGameObjects.Count)))
        {
            promptsController.forceChange = false;
            promptsController.changePrompts(promptsToEnableGameObjects.ToArray());
        }
    }

    /// <summary>
    /// Adding a prompt already in the list, or removing one that is absent, does nothing and skips
    /// the rebuild.
    /// </summary>
    public void promptAddRemoveHandler(Boolean value, ButtonPromptObject buttonPromptObject)
    {
        if (value && !promptsToEnable.Contains(buttonPromptObject))
        {
            promptsToEnable.Add(buttonPromptObject);
            preprocessHandler();
        }
        else if (!value && promptsToEnable.Contains(buttonPromptObject))
        {
            promptsToEnable.Remove(buttonPromptObject);
            preprocessHandler();
        }
    }

    public void OnDeselect(BaseEventData baseEventData)
    {

    }
}
