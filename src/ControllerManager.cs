/*
 * Owns Rewired input for up to four players as a persistent singleton. Awake fetches players 0 to
 * 3 and subscribes to connection events, Start hands any unassigned joysticks to players, and each
 * later connect fills the lowest player without one. The per-player arrays share one index, so
 * joysticks[i], controllerTypeIds[i], gamepadTypeGuids[i] and inputCategories[i] describe
 * players[i]. setInputLayout enables one layout's maps for a player, and Update raises events when
 * player 0 switches between keyboard and gamepad. The static getters read the players array, so
 * they need Awake to have run.
 */
using System;
using System.Linq;
using UnityEngine;
using Rewired;
using BrariZo;

public class ControllerManager : MonoBehaviour {
    public RumbleDictionary rumbleAtlas;
    /// <summary>
    /// Each array has four slots; Awake resets the id, category and GUID slots, while a joystick
    /// slot is written only when a joystick is assigned to that player.
    /// </summary>
    public static Player[] players = new Player[4];
    public static Joystick[] joysticks = new Joystick[4];
    public static int[] inputCategories = new int[4];
    public static int[] controllerTypeIds = new int[4];
    public static Guid[] gamepadTypeGuids = new Guid[4];
    public static WidgetSatchelEvent onControllerChanged;
    public static WidgetSatchelEvent onKeyboardUsed;
    public static ControllerManager instance;

    /// <summary>
    /// These flags alternate: the device that just fired turns its own flag off and the other's on,
    /// so each switch raises onControllerChanged once rather than every frame. Both start true, so
    /// the first input from either device fires.
    /// </summary>
    private static bool listeningForKeyboard = true;
    private static bool listeningForGamepad = true;

    public static bool checkForIncorrectSwitchDevice = false;
    
    /// <summary>
    /// Last layout passed to setInputLayout(int); it is shared by all players, so a later joystick
    /// assignment reuses it.
    /// </summary>
    public static int currentInputLayout = 1;

    void Update() {
        if (getAnyInput()) {
            if (listeningForKeyboard && players[0].controllers.Keyboard.isConnected && players[0].controllers.Keyboard.GetAnyButtonChanged()) {
                listeningForKeyboard = false;
                if (onControllerChanged != null) {
                    onControllerChanged.Invoke();
                }
                if (onKeyboardUsed != null) {
                    onKeyboardUsed.Invoke();
                }
                listeningForGamepad = true;
            }
            else if (listeningForGamepad && players[0].controllers.Joysticks.Count > 0 && players[0].controllers.Joysticks[0].GetLastTimeAnyElementChanged() == ReInput.time.unscaledTime) {
                listeningForGamepad = false;
                if (onControllerChanged != null) {
                    onControllerChanged.Invoke();
                }
                listeningForKeyboard = true;
            }
        }
    }

    void Awake() {
        // A second manager destroys itself; disabling it stops its Update until the deferred
        // Destroy, and its OnDestroy skips clearEventListeners because instance is not it.
        if (instance && instance != this) {
            Destroy(gameObject);
            enabled = false;
            return;
        }
        instance = this;
        // DontDestroyOnLoad only works on root objects, so the manager is detached from any parent
        // first.
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
        // Players must be filled before addEventListeners, which subscribes to each one's
        // controller events.
        players[0] = ReInput.players.GetPlayer(0);
        players[1] = ReInput.players.GetPlayer(1);
        players[2] = ReInput.players.GetPlayer(2);
        players[3] = ReInput.players.GetPlayer(3);
        inputCategories[0] = 0;
        inputCategories[1] = 0;
        inputCategories[2] = 0;
        inputCategories[3] = 0;
        controllerTypeIds[0] = 0;
        controllerTypeIds[1] = 0;
        controllerTypeIds[2] = 0;
        controllerTypeIds[3] = 0;
        gamepadTypeGuids[0] = Guid.Empty;
        gamepadTypeGuids[1] = Guid.Empty;
        gamepadTypeGuids[2] = Guid.Empty;
        gamepadTypeGuids[3] = Guid.Empty;

        addEventListeners();
    }

    void Start() {
        Debug.Log("Joystick count: " + ReInput.controllers.joystickCount);
        if (ReInput.controllers.joystickCount > 1) {
            assignAllControllers(true);
        }
        else {
            assignAllControllers();
        }
    }

    /// <summary>
    /// Defers subscription by handing the parameterless overload to a Timer with the given delay.
    /// </summary>
    public static void addEventListeners(int delay) {
        Timer timer = new Timer(delay, addEventListeners, 1);
        timer.start();
    }

    /// <summary>
    /// Calling this twice without clearEventListeners in between subscribes each handler twice, so
    /// every event would run it twice.
    /// </summary>
    public static void addEventListeners() {
        ReInput.ControllerConnectedEvent += controllerConnectedHandler;
        ReInput.ControllerPreDisconnectEvent += controllerPreDisconnectHandler;
        for (int i = 0; i < players.Length; i++) {
            players[i].controllers.ControllerAddedEvent += controllerAddedHandler;
            players[i].controllers.ControllerRemovedEvent += controllerRemovedHandler;
        }
    }

    public static void clearEventListeners() {
        ReInput.ControllerConnectedEvent -= controllerConnectedHandler;
        ReInput.ControllerPreDisconnectEvent -= controllerPreDisconnectHandler;
        for (int i = 0; i < players.Length; i++) {
            players[i].controllers.ControllerAddedEvent -= controllerAddedHandler;
            players[i].controllers.ControllerRemovedEvent -= controllerRemovedHandler;
        }
    }

    void OnDestroy() {
        if (instance == this) {
            clearEventListeners();
        }
    }

    public static void controllerConnectedHandler(ControllerStatusChangedEventArgs arguments) {
        if (arguments.controllerType != ControllerType.Joystick) {
            return;
        }
        Debug.Log("Joystick Connected!");
        assignControllerToPlayerStandalone(ReInput.controllers.GetJoystick(arguments.controllerId));
    }

    /// <summary>
    /// Removing the joystick from all players frees its slot for the next connect; the per-player
    /// arrays keep their old values until that slot is reassigned.
    /// </summary>
    public static void controllerPreDisconnectHandler(ControllerStatusChangedEventArgs arguments) {
        if (arguments.controllerType != ControllerType.Joystick) {
            return;
        }
        ReInput.controllers.RemoveControllerFromAllPlayers(arguments.controller, true);
        Debug.Log("Joystick Disconnected!");
    }

    public static void controllerAddedHandler(ControllerAssignmentChangedEventArgs arguments) {
        Debug.Log("Joystick ASSIGNED to player: " + arguments.player.id + "\nJoystick (type) id: " + arguments.controller.id + "\nJoysticks assigned to this player: " + arguments.player.controllers.joystickCount + "\nJoysticks connected to device: " + ReInput.controllers.joystickCount);
    }

    public static void controllerRemovedHandler(ControllerAssignmentChangedEventArgs arguments) {
        Debug.Log("Joystick REMOVED from player: " + arguments.player.id + "\nJoystick (type) id: " + arguments.controller.id + "\nJoysticks assigned to this player: " + arguments.player.controllers.joystickCount + "\nJoysticks connected to device: " + ReInput.controllers.joystickCount);
    }

    public static void assignAllControllers(bool ignoreSwitchHandheld = false) {
        foreach (Joystick joystick in ReInput.controllers.Joysticks) {
            if (!ReInput.controllers.IsJoystickAssigned(joystick)) {
                assignControllerToPlayerStandalone(joystick);
            }
        }
    }

    public static void assignControllerToPlayerStandalone(Joystick joystick) {
        Debug.Log("Assigning Joystick!");
        // Takes the lowest player with no joystick: with pads on players 0 and 1, a new pad goes
        // to player 2. With all four taken nothing is assigned and no event fires.
        for (int i = 0; i < 4; i++) {
            if (players[i].controllers.joystickCount <= 0) {
                // The true argument removes the joystick from any other player first.
                players[i].controllers.AddController(joystick, true);
                joysticks[i] = joystick;
                controllerTypeIds[i] = joystick.id;
                gamepadTypeGuids[i] = joystick.hardwareTypeGuid;
                // players[i] came from GetPlayer(i), so its id equals i and works as the array
                // index.
                setInputLayout(currentInputLayout, players[i].id);
                if (onControllerChanged != null) {
                    onControllerChanged.Invoke();
                }
                return;
            }
        }
    }

    public static void assignControllerToPlayerSwitch(Joystick joystick, bool ignoreHandheld = false) {
    }

    public static void showSwitchControllerApplet(bool keepConnections = false, int version = 0) {
    }

    /// <summary>
    /// True reapplies the current layout to the player, and false disables all of their maps. A
    /// bool argument, or none, selects this overload over the int one.
    /// </summary>
    public static void setInputLayout(bool value = true, int playerIndex = 0) {
        if (value) {
            setInputLayout(currentInputLayout, playerIndex);
        }
        else {
            players[playerIndex].controllers.maps.SetAllMapsEnabled(false);
        }
    }

    /// <summary>
    /// All of the player's maps are disabled first so maps from an earlier layout stop responding;
    /// then the joystick map for the stored joystick id and category and the keyboard map for this
    /// layout are loaded and enabled. Mouse maps load only when the settings ask for mouse buttons.
    /// </summary>
    public static void setInputLayout(int inputLayout, int playerIndex = 0) {
        currentInputLayout = inputLayout;
        Player player = players[playerIndex];
        player.controllers.maps.SetAllMapsEnabled(false);

        player.controllers.maps.LoadMap(ControllerType.Joystick, controllerTypeIds[playerIndex], inputCategories[playerIndex], inputLayout);
        player.controllers.maps.LoadMap(ControllerType.Keyboard, 0, 0, inputLayout);

        player.controllers.maps.SetMapsEnabled(true, ControllerType.Joystick, inputCategories[playerIndex], inputLayout);
        player.controllers.maps.SetMapsEnabled(true, ControllerType.Keyboard, 0, inputLayout);

        if (GameManager.currentGameSettings.useMouseButtons) {
            player.controllers.maps.LoadMap(ControllerType.Mouse, 0, 0, inputLayout);
            player.controllers.maps.SetMapsEnabled(true, ControllerType.Mouse, 0, inputLayout);
        }
        else {
            player.controllers.maps.SetMapsEnabled(false, ControllerType.Mouse, 0, inputLayout);
        }
    }

    /// <summary>
    /// Each getter reads an action by integer id from one player, player 0 by default; an index
    /// outside 0 to 3 throws.
    /// </summary>
    public static bool getButton(int widgetSatchelAction, int player = 0) {
        return players[player].GetButton(widgetSatchelAction);
    }

    public static bool getButtonDown(int widgetSatchelAction, int player = 0) {
        return players[player].GetButtonDown(widgetSatchelAction);
    }

    public static bool getButtonUp(int widgetSatchelAction, int player = 0) {
        return players[player].GetButtonUp(widgetSatchelAction);
    }

    public static bool getNegativeButtonDown(int widgetSatchelAction, int player = 0) {
        return players[player].GetNegativeButtonDown(widgetSatchelAction);
    }

    public static float getAxis(int widgetSatchelAction, int player = 0) {
        return players[player].GetAxis(widgetSatchelAction);
    }

    public static float getAxisRaw(int widgetSatchelAction, int player = 0) {
        return players[player].GetAxisRaw(widgetSatchelAction);
    }

    /// <summary>
    /// True while any button is held in its positive or negative direction; Update polls this for
    /// player 0 every frame.
    /// </summary>
    public static bool getAnyInput(int player = 0) {
        if (players[player].GetAnyButton() || players[player].GetAnyNegativeButton()) {
            return true;
        }
        return false;
    }

    public static void setSingleJoyConOrientation(int value) {
    }
}
