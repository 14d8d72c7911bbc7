// Stand-in for Rewired's ReInput (players, connected controllers, time, connect events): a plain stand-in; no device behind it, a host or test connects joysticks with ConnectJoystick/DisconnectJoystick.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public ControllerType controllerType;
        public int controllerId;
        public Controller controller;
        public ControllerStatusChangedEventArgs(Controller controller)
        {
            this.controller = controller;
            controllerType = controller.type;
            controllerId = controller.id;
        }
    }

    public class ControllerAssignmentChangedEventArgs : EventArgs
    {
        public Player player;
        public Controller controller;
        public ControllerAssignmentChangedEventArgs(Player player, Controller controller)
        {
            this.player = player;
            this.controller = controller;
        }
    }

    public static class ReInput
    {
        /// <summary>
        /// Always true here; in Rewired it is false until the Input Manager has initialized.
        /// </summary>
        public static bool isReady => true;
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly ControllerHelper controllers = new ControllerHelper();
        public static readonly TimeHelper time = new TimeHelper();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;

        // Test/host API: plug in a joystick (id = next free number) and raise ControllerConnectedEvent.
        public static Joystick ConnectJoystick(Guid hardwareTypeGuid = default, string name = "Joystick")
        {
            Joystick joystick = new Joystick(controllers.nextJoystickId++, hardwareTypeGuid, name);
            controllers.joysticks.Add(joystick);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            return joystick;
        }

        // Test/host API: raise ControllerPreDisconnectEvent, then unplug the joystick from every player.
        public static void DisconnectJoystick(Joystick joystick)
        {
            ControllerPreDisconnectEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            controllers.RemoveControllerFromAllPlayers(joystick, true);
            controllers.joysticks.Remove(joystick);
            joystick.isConnected = false;
        }

        // Test API: forget all players, joysticks and event handlers.
        public static void Reset()
        {
            players.all.Clear();
            controllers.joysticks.Clear();
            controllers.nextJoystickId = 0;
            controllers.Keyboard = new Keyboard();
            controllers.Mouse = new Mouse();
            ControllerConnectedEvent = null;
            ControllerPreDisconnectEvent = null;
        }

        public class PlayerHelper
        {
            internal readonly Dictionary<int, Player> all = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                // Any id yields a player, made on first request; Rewired has only the players
                // defined in its Input Manager.
                if (!all.TryGetValue(playerId, out Player player))
                {
                    player = new Player(playerId);
                    all[playerId] = player;
                }
                return player;
            }
        }

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal int nextJoystickId;
            public Keyboard Keyboard { get; internal set; } = new Keyboard();
            public Mouse Mouse { get; internal set; } = new Mouse();

            public int joystickCount => joysticks.Count;
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();

            public Joystick GetJoystick(int joystickId) => joysticks.Find(j => j.id == joystickId);

            public bool IsJoystickAssigned(Joystick joystick)
            {
                foreach (Player player in players.all.Values)
                {
                    if (player.controllers.ContainsController(joystick))
                    {
                        return true;
                    }
                }
                return false;
            }

            public void RemoveControllerFromAllPlayers(Controller controller, bool includeSystemPlayer = true)
            {
                // includeSystemPlayer is ignored because no System player exists here, unlike
                // Rewired, which keeps one besides the defined players.
                foreach (Player player in new List<Player>(players.all.Values))
                {
                    player.controllers.RemoveController(controller);
                }
            }
        }

        public class TimeHelper
        {
            public float unscaledTime => UnityEngine.Time.unscaledTime;
        }
    }
}
