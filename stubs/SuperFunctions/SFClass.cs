// Working replacement for the SuperFunctions helpers (SFClass.DecayFloat, RotateVector, and the float extension DecayFloat), written from their callers.
using System;
using UnityEngine;

namespace SuperFunctions
{
    public static class SFClass
    {
        // Exponential decay toward 0: value * e^(-rate * dt), so the result does not depend on how dt is split.
        public static float DecayFloat(float value, float rate, float dt) => value * MathF.Exp(-rate * dt);

        // Rotates counter-clockwise by the given degrees.
        public static Vector2 RotateVector(Vector2 v, float degrees)
        {
            float radians = degrees * MathF.PI / 180f;
            float sin = MathF.Sin(radians), cos = MathF.Cos(radians);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }
    }

    public static class SFExtensions
    {
        public static float DecayFloat(this float value, float rate, float dt) => SFClass.DecayFloat(value, rate, dt);
    }
}
