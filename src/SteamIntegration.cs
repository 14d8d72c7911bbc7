using UnityEngine;
using Steamworks;
using Steamworks.Data;
using UnityEngine.SceneManagement;

public class SteamIntegration : MonoBehaviour
{
    /// <summary>
    /// Steam app id passed to SteamClient.Init.
    /// </summary>
    private const uint STEAM_APP_ID = 480;

    public static WidgetSatchelBoolEvent onSteamOverlayEvent;

    private void Awake() {
        if (WidgetSatchelPlatform.ecosystem == WidgetSatchelPlatform.STEAM) {
            // Kept across scene loads so the overlay listener stays registered.
            DontDestroyOnLoad(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Initialize steam
        if(WidgetSatchelPlatform.ecosystem == WidgetSatchelPlatform.STEAM) {
            try {
                SteamClient.Init(STEAM_APP_ID);
                Debug.Log("Steam initialized.");

                bool validity =  SteamClient.IsValid;
                Debug.Log("IsValid: " + validity);
                
                // Add a listener for when the Steam overlay is used
                SteamFriends.OnGameOverlayActivated += steamOverlayActivatedHandler;
                
            } catch (System.Exception e) {
                Debug.Log("Steam not workin! " + e.HelpLink);
                
                // If init throws, the ecosystem is set to "None" and no more Steam calls run.
                WidgetSatchelPlatform.ecosystem = WidgetSatchelPlatform.NONE;
            }
        }
    }

    // Remove the above listener
    void OnDestroy(){
        // Remove the above listener
        SteamFriends.OnGameOverlayActivated -= steamOverlayActivatedHandler;
    }

    // Call function/event
    public void steamOverlayActivatedHandler(){
        Debug.Log("Steam overlay up!");

        if(onSteamOverlayEvent != null){
            // Always sends true, including when the overlay closes.
            onSteamOverlayEvent(true);
        }
    }
}
