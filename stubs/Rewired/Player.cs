// Stand-in for Rewired's Player (action state, assigned controllers, controller maps): a plain stand-in; a host or test sets button/axis values with SetButton/SetAxis, and the map state is kept for reading.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class ControllerMap
    {
        public ControllerType controllerType;
        public int controllerId, categoryId, layoutId;
        public bool enabled;
    }

    public class Player
    {
        // One action's value: a value set while Time.frameCount is N is read from frame N + 1 on;
        // GetButtonDown/Up are true only in that frame.
        private class ActionState
        {
            public float previous, current;
            public int changeFrame = int.MinValue;
        }

        public int id { get; }
        public ControllerHelper controllers { get; }
        private readonly Dictionary<int, ActionState> actions = new Dictionary<int, ActionState>();

        public Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper(this);
        }

        // Test/host API. "from" is the device the value came from (the keyboard when null); it becomes the last active controller.
        public void SetButton(int action, bool down, Controller from = null) => SetAxis(action, down ? 1f : 0f, from);

        public void SetAxis(int action, float value, Controller from = null)
        {
            if (!actions.TryGetValue(action, out ActionState state))
            {
                actions[action] = state = new ActionState();
            }
            if (Time.frameCount != state.changeFrame)
            {
                state.previous = Value(state);
                state.changeFrame = Time.frameCount;
            }
            state.current = value;
            from ??= ReInput.controllers.Keyboard;
            from.MarkChanged();
            controllers.lastActive = from;
        }

        private static float Value(ActionState s)
        {
            if (s.changeFrame > Time.frameCount)
            {
                // The frame loop was reset since the change: the value is simply held.
                s.previous = s.current;
                s.changeFrame = int.MinValue;
            }
            return Time.frameCount > s.changeFrame ? s.current : s.previous;
        }

        // With every map disabled the player gets no input, as in Rewired.
        private float Read(int action, bool previousFrame = false)
        {
            // One enabled map of any type lets every set value through, whichever controller sent
            // it; in Rewired an action only gets input through enabled maps of the controller it
            // came from.
            if (!controllers.maps.AnyEnabled() || !actions.TryGetValue(action, out ActionState s))
            {
                return 0f;
            }
            if (previousFrame)
            {
                return Time.frameCount == s.changeFrame + 1 ? s.previous : Value(s);
            }
            return Value(s);
        }

        public float GetAxis(int actionId) => Read(actionId);
        /// <summary>
        /// Gives the same value as GetAxis here; in Rewired, GetAxisRaw leaves out the input
        /// behavior processing, such as sensitivity, that GetAxis applies.
        /// </summary>
        public float GetAxisRaw(int actionId) => Read(actionId);
        public bool GetButton(int actionId) => Read(actionId) > 0f;
        public bool GetNegativeButton(int actionId) => Read(actionId) < 0f;
        public bool GetButtonDown(int actionId) => Read(actionId) > 0f && !(Read(actionId, true) > 0f);
        public bool GetButtonUp(int actionId) => !(Read(actionId) > 0f) && Read(actionId, true) > 0f;
        public bool GetNegativeButtonDown(int actionId) => Read(actionId) < 0f && !(Read(actionId, true) < 0f);

        public bool GetAnyButton()
        {
            foreach (int action in actions.Keys)
            {
                if (GetButton(action))
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetAnyNegativeButton()
        {
            foreach (int action in actions.Keys)
            {
                if (GetNegativeButton(action))
                {
                    return true;
                }
            }
            return false;
        }

        public class ControllerHelper
        {
            private readonly Player player;
            private readonly List<Joystick> joysticks = new List<Joystick>();
            internal Controller lastActive;
            public MapHelper maps { get; } = new MapHelper();

            public event Action<ControllerAssignmentChangedEventArgs> ControllerAddedEvent;
            public event Action<ControllerAssignmentChangedEventArgs> ControllerRemovedEvent;

            internal ControllerHelper(Player player)
            {
                this.player = player;
            }

            public Keyboard Keyboard => ReInput.controllers.Keyboard;
            public Mouse Mouse => ReInput.controllers.Mouse;
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            public int joystickCount => joysticks.Count;

            public Controller GetLastActiveController() => lastActive;

            public bool ContainsController(Controller controller) => controller is Joystick j && joysticks.Contains(j);

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller is not Joystick joystick || joysticks.Contains(joystick))
                {
                    return;
                }
                if (removeFromOtherPlayers)
                {
                    ReInput.controllers.RemoveControllerFromAllPlayers(joystick, true);
                }
                joysticks.Add(joystick);
                ControllerAddedEvent?.Invoke(new ControllerAssignmentChangedEventArgs(player, joystick));
            }

            public void RemoveController(Controller controller)
            {
                if (controller is Joystick joystick && joysticks.Remove(joystick))
                {
                    if (lastActive == joystick)
                    {
                        lastActive = null;
                    }
                    ControllerRemovedEvent?.Invoke(new ControllerAssignmentChangedEventArgs(player, joystick));
                }
            }

            public class MapHelper
            {
                // Starts as Rewired's default: the keyboard map of category 0, layout 0, enabled.
                public readonly List<ControllerMap> AllMaps = new List<ControllerMap>
                {
                    new ControllerMap { controllerType = ControllerType.Keyboard, enabled = true }
                };

                internal bool AnyEnabled() => AllMaps.Exists(m => m.enabled);

                public bool IsEnabled(ControllerType controllerType, int categoryId, int layoutId) =>
                    AllMaps.Exists(m => m.enabled && m.controllerType == controllerType && m.categoryId == categoryId && m.layoutId == layoutId);

                public void SetAllMapsEnabled(bool state)
                {
                    foreach (ControllerMap map in AllMaps)
                    {
                        map.enabled = state;
                    }
                }

                // Replaces the map this controller already had for the same category and layout.
                public void LoadMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId, bool startEnabled = true)
                {
                    // Only the map's identity and enabled flag are kept; Rewired loads the map's
                    // element bindings from its editor data, which here stay on
                    // Controller.bindings instead.
                    AllMaps.RemoveAll(m => m.controllerType == controllerType && m.controllerId == controllerId && m.categoryId == categoryId && m.layoutId == layoutId);
                    AllMaps.Add(new ControllerMap { controllerType = controllerType, controllerId = controllerId, categoryId = categoryId, layoutId = layoutId, enabled = startEnabled });
                }

                public void SetMapsEnabled(bool state, ControllerType controllerType, int categoryId, int layoutId)
                {
                    foreach (ControllerMap map in AllMaps)
                    {
                        if (map.controllerType == controllerType && map.categoryId == categoryId && map.layoutId == layoutId)
                        {
                            map.enabled = state;
                        }
                    }
                }

                // The controller's bindings for the action, if skipDisabledMaps only when one of its maps is enabled.
                public int GetElementMapsWithAction(Controller controller, int actionId, bool skipDisabledMaps, List<ActionElementMap> results)
                {
                    results.Clear();
                    if (controller == null || (skipDisabledMaps && !AllMaps.Exists(m => m.enabled && m.controllerType == controller.type)))
                    {
                        return 0;
                    }
                    results.AddRange(controller.bindings.FindAll(b => b.actionId == actionId));
                    return results.Count;
                }
            }
        }
    }
}
