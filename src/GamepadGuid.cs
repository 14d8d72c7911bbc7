/// <summary>
/// Holds gamepad hardware type GUIDs as strings, one per named controller model; ControllerManager
/// keeps each player's joystick hardwareTypeGuid as a Guid in gamepadTypeGuids.
/// </summary>
public class GamepadGuid {
    public const string DUALSHOCK4 = "cd9718bf-a87a-44bc-8716-60a0def28a9f";
    public const string XBOX_ONE_CONTROLLER = "19002688-7406-4f4a-8340-8d25335406c8";
    public const string STADIA_CONTROLLER = "cadc4137-a139-4baa-bcbc-faddb8fd03b1";
    public const string SWTICH_PRO_CONTROLLER = "7bf3154b-9db8-4d52-950f-cd0eed8a5819";
    public const string SWTICH_HANDHELD = "1fbdd13b-0795-4173-8a95-a2a75de9d204";
    public const string SWTICH_JOYCON_DUAL = "521b808c-0248-4526-bc10-f1d16ee76bf1";
    public const string SWTICH_JOYCON_L = "3eb01142-da0e-4a86-8ae8-a15c2b1f2a04";
    public const string SWTICH_JOYCON_R = "605dc720-1b38-473d-a459-67d5857aa6ea";
}
