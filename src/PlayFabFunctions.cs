/*
 * Talks to PlayFab for two jobs: pushing the local player's stats and public profile data, and
 * showing a leaderboard. The leaderboard is a chain of callbacks: GetLeaderboard asks for the top
 * 50 of one statistic, OnGetLeaderboard asks for the first-place player's combined info,
 * DisplayFirst fills the header with it, and DisplayLeaderboard spawns rows for the remaining
 * ranks. Meanwhile a coroutine shows a load screen for two seconds and then reveals the chosen
 * list. The statistic and user-data keys written here are the same ones read back for the top
 * player.
 */
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PlayFabFunctions : MonoBehaviour
{
    /// <summary>
    /// Latest leaderboard page; index 0 goes to the header panel and the rest become rows.
    /// </summary>
    public PlayerLeaderboardEntry[] leaderboardList;
    private UserDataRecord data;
    public GameObject entryPrefab;
    
    public Transform listParent;
    public Transform winsList;
    public Transform killsList;
    public Transform matchesList;

    public Button winsButton;
    public Button killsButton;
    public Button matchesButton;
    /// <summary>
    /// Tab chosen in GetLeaderboard: 0 wins, 1 total kills, 2 matches played; passed on to each
    /// row.
    /// </summary>
    public int lbType;

    public PlayerStats player;
    /// <summary>
    /// Top player's statistics and user data, read by GrabStatFromPayload and
    /// GrabUserDataFromPayload.
    /// </summary>
    public GetPlayerCombinedInfoResultPayload firstInfo;
    
    public GameObject loadScreen;
    public GameObject leaderboardPanel;
    public Text firstNameText;
    public Text firstWinsText;
    public Text firstMatchesText; 
    public Text firstKillsText;
    public Text firstLevelText;
    public Text firstStrengthText;
    public Text firstAgilityText;
    public Text firstDefenceText;
    public Text firstSmartsText;
    public Image avatarImage;
    public Image strengthImage;
    public Image agilityImage;
    public Image defenceImage;
    public Image smartsImage;
    

    public int firstStrength;
    public int firstAgility;
    public int firstDefence;
    public int firstSmarts;
    
    public int avatarId;

    bool loaded = false;

    public List<GameObject> createdObjects;

    public void UpdateStatistics()
    {
        var req = new UpdatePlayerStatisticsRequest();
        {
            // These names must match the ones requested in GetLeaderboard and read in
            // DisplayFirst; a name that doesn't match is simply not found, and the header then
            // shows 0 for it.
            req.Statistics = new List<StatisticUpdate>
            {
                new StatisticUpdate
                {
                    StatisticName = "strength",
                    Value = PlayerStats.strength
                } ,new StatisticUpdate
                {
                    StatisticName = "agility",
                    Value = PlayerStats.agility
                } ,new StatisticUpdate
                {
                    StatisticName = "defence",
                    Value = PlayerStats.defence
                } ,new StatisticUpdate
                {
                    StatisticName = "smarts",
                    Value = PlayerStats.smarts
                } ,new StatisticUpdate
                {
                    StatisticName = "wins",
                    Value = PlayerStats.wins
                } ,new StatisticUpdate
                {
                    StatisticName = "totalKills",
                    Value = PlayerStats.totalKills
                } ,new StatisticUpdate
                {
                    StatisticName = "matchesPlayed",
                    Value = PlayerStats.matchesPlayed
                } ,new StatisticUpdate
                {
                    StatisticName = "level",
                    Value = PlayerStats.level
                } ,
            };
        }
        
        // The call is asynchronous; success and failure are only logged.
        PlayFabClientAPI.UpdatePlayerStatistics(req, 
            result =>
            {
                Debug.Log("User statistics updated");
            }, 
            error =>
            {
                Debug.LogError(error.GenerateErrorReport());
            });
    }

    public void SetUserData()
    {
        var req = new UpdateUserDataRequest();
        {
            // fullName is stored already formatted as "First Last (Nick)" and is shown as is in
            // the top-player header.
            req.Data = new Dictionary<string, string>
            {
                {"avatarId", PlayerStats.avatarId.ToString()},
                {"age", PlayerStats.age.ToString()},
                {"gender", PlayerStats.gender},
                {"fullName", PlayerStats.firstName + " " + PlayerStats.lastname + " (" + PlayerStats.nickName + ")"}
            };
            // Public permission lets other players' clients read these keys, which DisplayFirst
            // needs for fullName and avatarId.
            req.Permission = UserDataPermission.Public;
        }

        PlayFabClientAPI.UpdateUserData(req, result =>
                {
                    Debug.Log("Successfully updated user data");
                },
                error =>
                {
                    Debug.Log("Got error setting user data Ancestor to Arthur");
                    Debug.Log(error.GenerateErrorReport());
                });
    }

    public void GetLeaderboard(int leaderboardType)
    {
            // Rows from the previous tab are destroyed before the new request.
            foreach (GameObject i in createdObjects)
            {
                Destroy(i);
            }
            
            // The coroutine runs only up to its first yield here, so listParent is assigned below
            // well before ShowList uses it two seconds later. A leaderboardType other than 0, 1 or
            // 2 sends no request but still shows the load screen and the previous list.
            StartCoroutine("LoadLeaderboard");
            
            lbType = leaderboardType;
            
            if (leaderboardType == 0)
            {
                // The current tab's button is disabled and the other two enabled.
                winsButton.interactable = false;
                killsButton.interactable = true;
                matchesButton.interactable = true;
                listParent = winsList;
                
                // Top 50 entries starting from rank 0.
                var request = new GetLeaderboardRequest
                {
                    StatisticName = "wins",
                    StartPosition = 0,
                    MaxResultsCount = 50
                };
                
                PlayFabClientAPI.GetLeaderboard(request, OnGetLeaderboard, OnLeaderboardGetFail);
            }
            
            if (leaderboardType == 1)
            {
                winsButton.interactable = true;
                killsButton.interactable = false;
                matchesButton.interactable = true;
                
                listParent = killsList;
                var request = new GetLeaderboardRequest
                {
                    StatisticName = "totalKills",
                    StartPosition = 0,
                    MaxResultsCount = 50
                };
                
                PlayFabClientAPI.GetLeaderboard(request, OnGetLeaderboard, OnLeaderboardGetFail);
            }
            
            if (leaderboardType == 2)
            {
                winsButton.interactable = true;
                killsButton.interactable = true;
                matchesButton.interactable = false;
                
                listParent = matchesList;
                var request = new GetLeaderboardRequest
                {
                    StatisticName = "matchesPlayed",
                    StartPosition = 0,
                    MaxResultsCount = 50
                };
                
                PlayFabClientAPI.GetLeaderboard(request, OnGetLeaderboard, OnLeaderboardGetFail);
            }
            
    }
    
    
    
    private void OnGetLeaderboard(GetLeaderboardResult leaderboard)
    {
        // Rows are built only in DisplayLeaderboard, which runs at the end of the success path of
        // the combined-info call.
        leaderboardList = leaderboard.Leaderboard.ToArray();
        Debug.Log("Created Leaderboard");
        // An empty leaderboard has no top player to show.
        if (leaderboardList.Length > 0)
        {
            GetPlayerOneInfo();
        }
    }

    /// <summary>
    /// Looks up the first-ranked player by PlayFabId, asking for statistics, profile and user data
    /// in one call.
    /// </summary>
    void GetPlayerOneInfo()
    {
        var request = new GetPlayerCombinedInfoRequest
        {
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetPlayerStatistics = true,
                GetPlayerProfile = true,
                GetUserData = true,
            },
            PlayFabId = leaderboardList[0].PlayFabId,
        };
        
        
        PlayFabClientAPI.GetPlayerCombinedInfo(request, OnRecievedCombinedInfo, OnFailedCombinedInfoResult);
    }
    
    

    void OnRecievedCombinedInfo(GetPlayerCombinedInfoResult info)
    {
        firstInfo = info.InfoResultPayload;

        DisplayFirst();
    }

    void OnFailedCombinedInfoResult(PlayFabError error)
    {
        Debug.Log(error.GenerateErrorReport());
    }

    void DisplayFirst()
    {
        firstNameText.text = GrabUserDataFromPayload("fullName");
        firstWinsText.text = "Wins: " + GrabStatFromPayload("wins");
        firstMatchesText.text = "Matches: " + GrabStatFromPayload("matchesPlayed");
        firstKillsText.text = "Kills: " + GrabStatFromPayload("totalKills");
        firstLevelText.text = "Level " + GrabStatFromPayload("level");

        firstStrength = GrabStatFromPayload("strength");
        firstAgility = GrabStatFromPayload("agility");
        firstDefence = GrabStatFromPayload("defence");
        firstSmarts = GrabStatFromPayload("smarts");
        
        // Same 99-is-full scale as the person panel: a stat of 33 fills a third of the bar.
        strengthImage.fillAmount = (float) firstStrength / 99;
        agilityImage.fillAmount = (float) firstAgility / 99;
        defenceImage.fillAmount = (float) firstDefence / 99;
        smartsImage.fillAmount = (float) firstSmarts / 99;

        firstStrengthText.text = firstStrength.ToString();
        firstAgilityText.text = firstAgility.ToString();
        firstDefenceText.text = firstDefence.ToString();
        firstSmartsText.text = firstSmarts.ToString();

        // TryParse sets avatarId to 0 when the key is missing or not a number, so the first avatar
        // is used in that case.
        int.TryParse(GrabUserDataFromPayload("avatarId"), out avatarId);
        avatarImage.sprite = player.avatars[avatarId];
        
        DisplayLeaderboard();
    }

    /// <summary>
    /// Starts at index 1 because rank 0 is already in the header; each row gets the player stats
    /// reference, the tab type and its entry, and is kept in createdObjects for the next
    /// GetLeaderboard to destroy.
    /// </summary>
    void DisplayLeaderboard()
    {
        //Makes leaderboard obj list
        for (int i = 1; i < leaderboardList.Length; i++)
        {
            GameObject entry = Instantiate(entryPrefab, listParent);
            LeaderboardEntry entryScript = entry.GetComponent<LeaderboardEntry>();
            entryScript.stats = player;
            entryScript.leaderboardType = lbType;
            entryScript.SetInfo(leaderboardList[i]);
            createdObjects.Add(entry);
        }
        
    }

    /// <summary>
    /// Only logs; no header or rows are filled.
    /// </summary>
    void OnLeaderboardGetFail(PlayFabError error)
    {
        Debug.Log("Leaderboard Grab Error");
    }

    /// <summary>
    /// Returns null when the key is missing, since TryGetValue then sets record to null.
    /// </summary>
    string GrabUserDataFromPayload(string info)
    {
        firstInfo.UserData.TryGetValue(info, out UserDataRecord record);

        return record != null ? record.Value : null;
    }

    /// <summary>
    /// Linear search by name; a statistic the player never had returns 0.
    /// </summary>
    int GrabStatFromPayload(string info)
    {
        foreach (StatisticValue i in firstInfo.PlayerStatistics)
        {
            if (i.StatisticName == info)
            {
                return i.Value;
            }
        }

        return 0;
    }

    /// <summary>
    /// The wait is a fixed two seconds, after which the load screen is hidden, the selected list
    /// shown and the panel's Open animation played.
    /// </summary>
    IEnumerator LoadLeaderboard()
    {
        loadScreen.SetActive(true);
        yield return new WaitForSeconds(2f);
        loadScreen.SetActive(false);
        ShowList();
        leaderboardPanel.SetActive(true);
        leaderboardPanel.GetComponent<Animator>().Play("Open");
    }

    /// <summary>
    /// listParent is one of the three lists, so hiding all three containers first and then showing
    /// its container leaves exactly that one visible.
    /// </summary>
    void ShowList()
    {
        winsList.parent.gameObject.SetActive(false);
        killsList.parent.gameObject.SetActive(false);
        matchesList.parent.gameObject.SetActive(false);
        listParent.parent.gameObject.SetActive(true);
    }
    
}
