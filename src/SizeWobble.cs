/*
 * Makes an object's scale pulse and then settle. Each AddSizeFactor call adds a decaying wobble,
 * and overlapping calls stack. Once the component is active, Update ages and decays each wobble
 * and multiplies it into the size. Factors older than ten seconds are dropped. Activate captures
 * the base size once, and every later size is relative to it.
 */
using System.Collections.Generic;
using UnityEngine;
using SuperFunctions;

public class SizeWobble : MonoBehaviour
{
    [Header("Size")]
    public AnimationCurve sizeCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(0.5f, -0.5f), new Keyframe(1, 0.5f));
    public AnimationCurve sizeEaseInCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1));
    [Range(0, 10)] public float sizeSpeed = 0.5f;
    [Range(0, 10)] public float sizeDecayRate = 4f;

    protected bool isActive;
    private List<SizeFactor> sizeFactors = new List<SizeFactor>();
    private float baseSize;

    [Header("Editor Controls")]
    public bool ed_addSize;
    void ActivationSetup()
    {
        // The base size is the length of the scale vector, for example 1.732 for (1,1,1). It is
        // captured only on first activation.
        baseSize = transform.localScale.magnitude;
    }
    void Update()
    {
        if (isActive)
        {
            UpdateSize();
            DeleteOldSizeFactors();
        }

        // An inspector toggle: ticking it adds a strength-1 wobble, and the toggle then clears
        // itself.
        if (ed_addSize)
        {
            ed_addSize = false;
            if (!isActive)
                Activate();
            AddSizeFactor(1);
        }
    }
    void UpdateSize()
    {
        float newSize = baseSize;
        for (int i = 0; i < sizeFactors.Count; i++)
        {
            sizeFactors[i].age += Time.deltaTime;
            sizeFactors[i].strength = SFClass.DecayFloat(sizeFactors[i].strength, sizeDecayRate, Time.deltaTime);

            // Each factor scales the size by 1 + curve(age × sizeSpeed) × strength × easeIn(age).
            // The ease-in is 0 at age 0, so a new factor starts near the base size. At a sizeSpeed
            // of 0.5, the curve's 0–1 span takes two seconds.
            newSize *= 1 + (sizeCurve.Evaluate(sizeFactors[i].age * sizeSpeed)
                * sizeFactors[i].strength
                * sizeEaseInCurve.Evaluate(sizeFactors[i].age));
        }

        // Rescales the current scale vector so its length equals newSize while keeping its
        // proportions.
        transform.localScale *= (newSize / transform.localScale.magnitude);
    }

    void DeleteOldSizeFactors()
    {
        // Collects the old factors first and removes them after the loop, since removing items
        // while indexing forward would skip some.
        List<SizeFactor> toBeDeleted = new List<SizeFactor>();
        for (int i = 0; i < sizeFactors.Count; i++)
        {
            if (sizeFactors[i].age > 10)
            {
                toBeDeleted.Add(sizeFactors[i]);
            }
        }

        for (int i = 0; i < toBeDeleted.Count; i++)
        {
            sizeFactors.Remove(toBeDeleted[i]);
        }
    }

    public void Activate()
    {
        if (!isActive)
        {
            ActivationSetup();
            isActive = true;
        }
    }

    public void AddSizeFactor(float strength)
    {
        if (!isActive)
            Activate();

        sizeFactors.Add(new SizeFactor(strength));
    }
}

/// <summary>
/// A single wobble: its age in seconds and its current, decaying strength.
/// </summary>
public class SizeFactor
{
    public float age = 0;
    public float strength;

    public SizeFactor(float newStrength)
    {
        strength = newStrength;
    }
}
