// Stand-in for PlayFab's client, not PlayFab itself: the request, result and record types, with the
// members that src/ uses.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public bool CreateAccount;
        public string TitleId;
    }

    public class LoginWithIOSDeviceIDRequest
    {
        public string DeviceId;
        public bool CreateAccount;
        public string TitleId;
    }

    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool CreateAccount;
        public string TitleId;
    }

    public class LoginResult
    {
        public string PlayFabId;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public enum UserDataPermission
    {
        Private,
        Public
    }

    public class UserDataRecord
    {
        public string Value { get; set; }
        /// <summary>
        /// Permission is a plain enum here, so every record has one and an unset one reads as
        /// Private; in the PlayFab SDK it is nullable, and a record also carries its LastUpdated
        /// time.
        /// </summary>
        public UserDataPermission Permission { get; set; }
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public UserDataPermission Permission;
    }

    public class UpdateUserDataResult
    {
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int MaxResultsCount;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetPlayerStatistics;
        public bool GetPlayerProfile;
        public bool GetUserData;
    }

    public class GetPlayerCombinedInfoRequest
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public List<StatisticValue> PlayerStatistics;
        public Dictionary<string, UserDataRecord> UserData;
    }

    public class GetPlayerCombinedInfoResult
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }
}
