// Stand-in for Rewired's controllers (Controller, Joystick, Keyboard, Mouse, ActionElementMap, controller templates): a plain stand-in; keeps its bindings, vibration and last change, drives no device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public interface IControllerTemplate { }

    public interface IControllerTemplateAxis { }

    public class ActionElementMap
    {
        public int actionId;
        public string elementIdentifierName;
        public string actionDescriptiveName;

        public ActionElementMap(int actionId, string elementIdentifierName, string actionDescriptiveName = "")
        {
            this.actionId = actionId;
            this.elementIdentifierName = elementIdentifierName;
            this.actionDescriptiveName = actionDescriptiveName;
        }
    }

    public abstract class Controller
    {
        public ControllerType type { get; }
        public int id { get; }
        public string name { get; }
        public bool isConnected { get; internal set; } = true;
        // Which element each action is bound to on this device (Rewired's editor data); a test adds entries.
        public readonly List<ActionElementMap> bindings = new List<ActionElementMap>();
        private int changedFrame = int.MinValue;
        private float changedTime = -1f;

        protected Controller(ControllerType type, int id, string name)
        {
            this.type = type;
            this.id = id;
            this.name = name;
        }

        // An element set while Time.frameCount is N counts as changed in frame N + 1, when the game reads it.
        internal void MarkChanged()
        {
            changedFrame = Time.frameCount;
            changedTime = Time.unscaledTime;
        }

        public bool GetAnyButtonChanged() => Time.frameCount == changedFrame + 1;

        public float GetLastTimeAnyElementChanged() => GetAnyButtonChanged() ? Time.unscaledTime : changedTime;
    }

    public class Keyboard : Controller
    {
        public Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard") { }
    }

    public class Mouse : Controller
    {
        public Mouse() : base(ControllerType.Mouse, 0, "Mouse") { }
    }

    public class Joystick : Controller
    {
        public Guid hardwareTypeGuid { get; }
        public float vibrationLeftMotor, vibrationRightMotor, vibrationLeftDuration, vibrationRightDuration;

        public Joystick(int id, Guid hardwareTypeGuid, string name = "Joystick") : base(ControllerType.Joystick, id, name)
        {
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration)
        {
            vibrationLeftMotor = leftMotorLevel;
            vibrationRightMotor = rightMotorLevel;
            vibrationLeftDuration = leftMotorDuration;
            vibrationRightDuration = rightMotorDuration;
        }

        public void StopVibration()
        {
            vibrationLeftMotor = vibrationRightMotor = vibrationLeftDuration = vibrationRightDuration = 0f;
        }
    }
}
