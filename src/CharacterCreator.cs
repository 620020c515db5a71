/*
 * Collects a new player's profile from UI inputs. Each setter writes its value to the static
 * PlayerStats fields and to PlayerPrefs and marks it as entered, and Update reveals the start
 * button once all five are set. SelectAvatar steps through stats.avatars with two arrow buttons.
 * CreateCharacter sends the nickname to PlayFab as the display name. Success marks the profile as
 * played, swaps to the main panel and saves user data; failure shows a not-available message if
 * logged in.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterCreator : MonoBehaviour
{
    public InputField nickNameInput;
    public InputField firstNameInput;
    public InputField lastNameInput;
    public InputField ageInput;

    public Image genderM;
    public Image genderF;
    public Image genderN;

    public Color selectedColour;
    public Color notSelectedColour;

    /// <summary>
    /// Set by the matching setters and not cleared here, so any entry, even an empty one, counts as
    /// filled in.
    /// </summary>
    bool nickname;
    bool firstName;
    bool lastName;
    bool age;
    bool gender;
    bool shown;

    public GameObject startButton;

    public Image avatarImage;
    public PlayerStats stats;
    public GameObject plusArrow, minusArrow;
    public int avatarId;
    public GameObject userNameNotAvailable;
    public GameObject mainPanel;
    public GameObject thisPanel;

    public PlayFabFunctions pFab;


    private void Update()
    {
        if (nickname && firstName && lastName && age && gender && !shown)
        {
            startButton.SetActive(true);
        }
    }

    public void SetNickName(string name)
    {
        PlayerStats.nickName = name;
        PlayerPrefs.SetString("nickName", name);
        nickname = true;
    }

    public void SetFirstName(string name)
    {
        PlayerStats.firstName = name;
        PlayerPrefs.SetString("firstName", name);
        firstName = true;
    }

    public void SetLastName(string name)
    {
        PlayerStats.lastname = name;
        PlayerPrefs.SetString("lastName", name);
        lastName = true;
    }

    public void SetAge(string num)
    {
        // TryParse leaves 0 on text that is not a number, so "abc" stores age 0 and still counts
        // as entered.
        int intNum = 0;
        int.TryParse(num, out intNum);
        PlayerStats.age = intNum;
        PlayerPrefs.SetInt("age", intNum);
        age = true;
    }

    public void SetGender(string s)
    {
        genderM.color = notSelectedColour;
        genderF.color = notSelectedColour;
        genderN.color = notSelectedColour;
        // Only the exact strings "Male", "Female" and "Other" highlight a choice; any other string
        // clears all highlights but is still stored.
        if (s == "Male")
        {
            genderM.color = selectedColour;
        }
        if (s == "Female")
        {
            genderF.color = selectedColour;
        }
        if (s == "Other")
        {
            genderN.color = selectedColour;
        }
       
        PlayerStats.gender = s;
        PlayerPrefs.SetString("gender", s);
        gender = true;
    }

    /// <summary>
    /// The arrows keep avatarId in range by hiding at the ends: with four avatars, stepping from 2
    /// to 3 hides the plus arrow, and reaching 0 hides the minus arrow. The index itself is not
    /// bounds-checked.
    /// </summary>
    public void SelectAvatar(bool plus)
    {
        if (plus)
        {
            avatarId++;
            avatarImage.sprite = stats.avatars[avatarId];
            minusArrow.SetActive(true);
            if (avatarId == stats.avatars.Length-1)
            {
                plusArrow.SetActive(false);
            }
            else
            {
                plusArrow.SetActive(true);
            }
        }
        else
        {
            avatarId--;
            avatarImage.sprite = stats.avatars[avatarId];
            plusArrow.SetActive(true);
            if (avatarId == 0)
            {
                minusArrow.SetActive(false);
            }
            else
            {
                minusArrow.SetActive(true);
            }
        }
        PlayerPrefs.SetInt("avatar", avatarId);
        PlayerStats.avatar = stats.avatars[avatarId];
    }

    public void CreateCharacter()
    {
        // An earlier not-available message is hidden before the new request; the result arrives
        // later through one of the two callbacks.
        userNameNotAvailable.SetActive(false);
        var request = new PlayFab.ClientModels.UpdateUserTitleDisplayNameRequest
        {
            DisplayName = PlayerStats.nickName
        };
        PlayFab.PlayFabClientAPI.UpdateUserTitleDisplayName(request, OnChangeSuccess, OnChangeFailure);
    }

    void OnChangeSuccess(PlayFab.ClientModels.UpdateUserTitleDisplayNameResult res)
    {
        // The played flag is set in both PlayerStats and PlayerPrefs before the character is
        // loaded and the user data is sent.
        PlayerStats.played = true;
        PlayerPrefs.SetInt("played", 1);
        mainPanel.SetActive(true);
        stats.LoadCharacter();
        thisPanel.SetActive(false);
        pFab.SetUserData();
    }
    void OnChangeFailure(PlayFab.PlayFabError error)
    {
        // Failures while not logged in show nothing.
        if (PlayerStats.loggedIn)
        {
            userNameNotAvailable.SetActive(true);
            userNameNotAvailable.GetComponent<Animator>().Play("NotAvailable");
        }
    }
}
