/*
 * Adds trauma to ObjectShaker components found on an anchor object and its children. PlayInstant
 * adds instantStrength to each target once, while PlayToggle switches on a continuous mode in
 * which Update feeds each target every frame from the durationStrength curve. Targets are gathered
 * again on each PlayInstant call and on each PlayToggle call that turns the effect on.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFX_Shake : SFX_Package
{
    protected List<ObjectShaker> targets = new List<ObjectShaker>();
    protected GameObject anchorObject;

    public float instantStrength;

    public float durationTime = 1;
    public AnimationCurve durationStrength;
    protected float durationTimer=0;

    public override void PlayInstant(GameObject anchorObject=null)
    {
        this.anchorObject = anchorObject;
        GetTarget();

        if (targets.Count > 0)
        {
            foreach (ObjectShaker target in targets)
            {
                target.AddTrauma(instantStrength);
            }
        }
    }

    public override void PlayToggle(bool toggle, GameObject anchorObject = null)
    {
        base.PlayToggle(toggle, anchorObject);
        if (toggleState)
        {
            durationTimer = 0;
            this.anchorObject = anchorObject;
            GetTarget();
        }
    }

    private void Update()
    {
        if (toggleState)
        {
            durationTimer += Time.deltaTime;

            if (targets.Count > 0)
            {
                foreach (ObjectShaker target in targets)
                {
                    // Trauma is scaled by deltaTime, so the curve value acts as a rate per second;
                    // with durationTime 1 and durationTimer 0.5 the curve is sampled at 0.5, and
                    // the timer keeps growing past durationTime while toggleState holds.
                    target.AddTrauma(durationStrength.Evaluate(durationTimer / durationTime) * Time.deltaTime);
                }
            }
        }
    }

    protected void GetTarget()
    {
        targets.Clear();
        // A null anchor leaves the list empty, so nothing shakes.
        if (anchorObject != null)
        {
            if(anchorObject.GetComponent<ObjectShaker>() != null)
            {
                targets.Add(anchorObject.GetComponent<ObjectShaker>());
            }

            // GetComponentsInChildren includes the anchor itself, which is already in the list.
            foreach (ObjectShaker target in anchorObject.GetComponentsInChildren<ObjectShaker>())
            {
                if (!targets.Contains(target))
                    targets.Add(target);
            }
        }
    }

    public override void Reset()
    {
        base.Reset();

        durationTimer = 0;
    }
}
