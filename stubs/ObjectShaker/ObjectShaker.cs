// Working replacement for the ObjectShaker asset: trauma (0..1) added by AddTrauma decays linearly in Update, and CurRotation() is maxAngle * trauma^2 * a smooth noise in -1..1.
using System;
using UnityEngine;

public class ObjectShaker : MonoBehaviour
{
    public float maxAngle = 10f;
    public float traumaDecay = 1f;
    public float frequency = 25f;
    public float trauma;
    private readonly float seed = (float)new System.Random().NextDouble() * 100f;

    public void AddTrauma(float amount)
    {
        trauma = Math.Clamp(trauma + amount, 0f, 1f);
    }

    void Update()
    {
        trauma = Math.Max(0f, trauma - traumaDecay * Time.deltaTime);
    }

    public float CurRotation()
    {
        float t = Time.time * frequency + seed;
        float noise = 0.6f * MathF.Sin(t) + 0.4f * MathF.Sin(2.3f * t + 1.7f);
        return maxAngle * trauma * trauma * noise;
    }
}
