/// <summary>
/// Holds string names for consoles, desktop targets and storefronts, plus three static selections.
/// The static constructor runs after the field initializers, so name becomes Standalone and
/// standaloneTarget becomes Windows instead of None, while ecosystem starts as Steam.
/// </summary>
public class WidgetSatchelPlatform {

    // Consoles
    public static string name;
    public const string STANDALONE = "Standalone";
    public const string SWITCH = "Switch";
    public const string XBOX_ONE = "Xbox One";
    public const string PS4 = "PS4";
    public const string ANDROID_TV = "Android TV";
    public const string TV_OS = "tvOS";

    // Standalone Targets
    public static string standaloneTarget = NONE;
    public const string WINDOWS = "Windows";
    public const string MAC = "Mac";
    public const string LINUX = "Linux";
    public const string NONE = "None";

    // Game Store Ecosystems
    public static string ecosystem = STEAM;
    public const string STEAM = "Steam";
    public const string ITCH = "Itch.io";
    public const string KARTRIDGE = "Kartridge";
    public const string EPIC = "Epic";

    static WidgetSatchelPlatform() {
        name = STANDALONE;
        standaloneTarget = WINDOWS;
    }
}
