/*
 * Component that stores serialized LayoutGroup and ContentSizeFitter references, two boolean flags
 * and a timer; its lifecycle and layout methods have no bodies.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LayoutGroupCacher : MonoBehaviour
{
    [SerializeField]
    private LayoutGroup layoutGroup;
    [SerializeField]
    private ContentSizeFitter contentSizeFitter;
    public Boolean updateLayoutOnEnableDisable = true;
    public Boolean updateParentLayoutOnEnableDisable = false;

    private BrariZo.Timer timer;

    void Start()
    {

    }

    void Awake()
    {

    }

    void OnDestroy()
    {

    }

    public void updateLayout()
    {

    }

    private void updateParentLayout()
    {

    }
}
