// Stand-in for the ProCamera2D camera asset (camera, shake, cinematics, triggers, boundaries, forward focus): a plain stand-in; keeps the values and targets it is given and moves no camera.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxSliderAttribute : Attribute
    {
        public readonly float Min, Max;
        public MinMaxSliderAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }

    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f, TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        private static ProCamera2D instance;
        // The camera's component (set in Awake); found in the scene when Awake has not run yet.
        public static ProCamera2D Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<ProCamera2D>();
                }
                return instance;
            }
        }

        public float HorizontalFollowSmoothness = 0.15f;
        public float VerticalFollowSmoothness = 0.15f;
        public float OffsetX, OffsetY;
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        void Awake()
        {
            instance = this;
        }

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
        {
            // duration is ignored, so the target takes its full influence at once, where
            // ProCamera2D eases it in over that many seconds.
            CameraTarget target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            CameraTargets.Add(target);
            return target;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            // duration is ignored and matching targets go at once, where ProCamera2D lowers a
            // target's influence to zero over duration first.
            CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);
        }
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        private static ProCamera2DShake instance;
        // Found in the scene, or created on first use.
        public static ProCamera2DShake Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<ProCamera2DShake>();
                }
                if (!instance)
                {
                    instance = new GameObject("ProCamera2DShake").AddComponent<ProCamera2DShake>();
                }
                return instance;
            }
        }

        public string LastPreset;
        public bool IsShaking;

        void Awake()
        {
            instance = this;
        }

        public void Shake(string presetName)
        {
            // No preset is looked up, and IsShaking stays true until StopShaking because nothing
            // here ends the shake.
            LastPreset = presetName;
            IsShaking = true;
        }

        public void StopShaking()
        {
            IsShaking = false;
        }
    }

    public class ProCamera2DCinematics : MonoBehaviour
    {
        public bool IsPlaying;

        public void Play()
        {
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
        }
    }

    public class ProCamera2DTriggerInfluence : MonoBehaviour
    {
        public float ExclusiveInfluencePercentage = 0.25f;
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float TopBoundary, BottomBoundary, LeftBoundary, RightBoundary;
    }

    public class ProCamera2DTriggerBoundaries : MonoBehaviour { }

    public class ProCamera2DForwardFocus : MonoBehaviour { }
}
