/*
 * Logs in to PlayFab with the device's unique identifier, creating an account on first use, then
 * picks the panel the Initialise component shows next. Whether login succeeds or fails, the
 * PlayerPrefs "played" flag decides between character creation and loading the existing character;
 * only PlayerStats.loggedIn differs between the two outcomes.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class PlayFabLogin : MonoBehaviour
{
    public GameObject characterCreationPanel;
    public GameObject existingCharacterPanel;
    
    public Initialise init;
    public PlayerStats player;

    public bool android;
    public bool ios;
    public bool editor;

    public AppodealInit appo;
    
    /// <summary>
    /// Start always takes the Android login path.
    /// </summary>
    void Start()
    {
        AndroidStart();
    }
    
    void AndroidStart()
    {
        var request = new LoginWithAndroidDeviceIDRequest
        {
            AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
            CreateAccount = true,
            TitleId = PlayFabSettings.TitleId
        };
        PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnLoginFailure);
    }

    /// <summary>
    /// Same as AndroidStart through the iOS device login with the same callbacks; EditorStart does
    /// the same with a custom ID.
    /// </summary>
    void iOSStart()
    {
        var request = new LoginWithIOSDeviceIDRequest
        {
            DeviceId = SystemInfo.deviceUniqueIdentifier,
            CreateAccount = true,
            TitleId = PlayFabSettings.TitleId
        };
        PlayFabClientAPI.LoginWithIOSDeviceID(request, OnLoginSuccess, OnLoginFailure);
    }

    void EditorStart()
    {
        var request = new LoginWithCustomIDRequest
        {
            CustomId = SystemInfo.deviceUniqueIdentifier,
            CreateAccount = true,
            TitleId = PlayFabSettings.TitleId
        };
        PlayFabClientAPI.LoginWithCustomID(request, OnLoginSuccess, OnLoginFailure);
    }

    void OnLoginSuccess(LoginResult result)
    {
        Debug.Log("YOU logged in.");
        
        // The flag is stored as an int: 1 means a character exists, and any other value or a
        // missing key (default 0) means not.
        if (PlayerPrefs.GetInt("played", 0) == 1)
        {
            PlayerStats.played = true;
        }
        else
        {
            PlayerStats.played = false;
        }
        
        if (!PlayerStats.played)
        {
            init.nextPanel = characterCreationPanel;
        }
        else
        {
            // LoadCharacter is called only on the returning-player branch, before the next panel
            // is chosen.
            player.LoadCharacter();
            init.nextPanel = existingCharacterPanel;
        }

        PlayerStats.loggedIn = true;
    }

    void OnLoginFailure(PlayFabError error)
    {
        PlayerStats.loggedIn = false;
        if (PlayerPrefs.GetInt("played", 0) == 1)
        {
            PlayerStats.played = true;
        }
        else
        {
            PlayerStats.played = false;
        }
        
        if (!PlayerStats.played)
        {
            init.nextPanel = characterCreationPanel;
        }
        else
        {
            player.LoadCharacter();
            init.nextPanel = existingCharacterPanel;
        }
    }
    
}
