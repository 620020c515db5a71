// Stand-in for PlayFab's client and its title service, not PlayFab itself: a plain, small title
// service in this process. Its accounts live in the JSON file that the setting PLAYFAB_DATA names
// (default: playfab.json in the current directory), so several devices share one title; when that
// file cannot be read or written, every call fails as an unreachable service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        /// <summary>
        /// Nothing in this stub reads TitleId, nor the TitleId of the login requests, so one data
        /// file holds one set of accounts whatever the title; PlayFab keeps each title's players
        /// apart, and its SDK refuses calls while no title id is set.
        /// </summary>
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        ServiceUnavailable,
        NotAuthenticated,
        AccountNotFound,
        NameNotAvailable
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport() => Error + ": " + ErrorMessage;
    }

    /// <summary>
    /// Each call answers through one of its two callbacks before it returns.
    /// </summary>
    public static class PlayFabClientAPI
    {
        class Account
        {
            public string PlayFabId { get; set; }
            public string DisplayName { get; set; }
            public List<string> Logins { get; set; } = new List<string>();
            public Dictionary<string, int> Statistics { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, UserDataRecord> Data { get; set; } = new Dictionary<string, UserDataRecord>();
        }

        class Failure : Exception
        {
            public readonly PlayFabError error;
            public Failure(PlayFabErrorCode code, string message) => error = new PlayFabError { Error = code, ErrorMessage = message };
        }

        static string signedIn;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYFAB_DATA") is string f && f != "" ? f : Path.Combine(Directory.GetCurrentDirectory(), "playfab.json");

        static void Call<TResult>(Func<List<Account>, TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, bool needsPlayer = true)
        {
            TResult result;
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(FilePath))))
                {
                    throw new DirectoryNotFoundException("No folder for " + FilePath);
                }
                List<Account> accounts = File.Exists(FilePath) ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(FilePath)) : new List<Account>();
                if (needsPlayer && !accounts.Exists(a => a.PlayFabId == signedIn))
                {
                    throw new Failure(PlayFabErrorCode.NotAuthenticated, "No player is signed in.");
                }
                result = work(accounts);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(accounts));
            }
            catch (Failure f)
            {
                errorCallback(f.error);
                return;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                errorCallback(new PlayFabError { Error = PlayFabErrorCode.ServiceUnavailable, ErrorMessage = "The title service cannot be reached: " + e.Message });
                return;
            }
            resultCallback(result);
        }

        static Account Me(List<Account> accounts) => accounts.Find(a => a.PlayFabId == signedIn);

        /// <summary>
        /// Signs in to the account of that id, or to a new one when create is set.
        /// </summary>
        static void Login(string login, bool create, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            signedIn = null;
            Call(accounts =>
            {
                Account account = accounts.Find(a => a.Logins.Contains(login));
                if (account == null && !create)
                {
                    throw new Failure(PlayFabErrorCode.AccountNotFound, "No account has this id.");
                }
                if (account == null)
                {
                    account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
                    account.Logins.Add(login);
                    accounts.Add(account);
                }
                return new LoginResult { PlayFabId = account.PlayFabId };
            }, result =>
            {
                signedIn = result.PlayFabId;
                resultCallback(result);
            }, errorCallback, false);
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
            => Login("android:" + request.AndroidDeviceId, request.CreateAccount, resultCallback, errorCallback);

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
            => Login("ios:" + request.DeviceId, request.CreateAccount, resultCallback, errorCallback);

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
            => Login("custom:" + request.CustomId, request.CreateAccount, resultCallback, errorCallback);

        /// <summary>
        /// An empty name, or one that another account holds, is not available.
        /// </summary>
        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(accounts =>
            {
                // Any non-empty name is accepted here, while the PlayFab service also limits
                // display names to 3 to 25 characters.
                if (string.IsNullOrEmpty(request.DisplayName) || accounts.Exists(a => a.DisplayName == request.DisplayName && a.PlayFabId != signedIn))
                {
                    throw new Failure(PlayFabErrorCode.NameNotAvailable, "The name " + request.DisplayName + " is not available.");
                }
                Me(accounts).DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName };
            }, resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(accounts =>
            {
                request.Statistics.ForEach(s => Me(accounts).Statistics[s.StatisticName] = s.Value);
                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(accounts =>
            {
                foreach (var pair in request.Data)
                {
                    Me(accounts).Data[pair.Key] = new UserDataRecord { Value = pair.Value, Permission = request.Permission };
                }
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        /// <summary>
        /// The players that have the statistic, highest value first, with positions counted from 0.
        /// </summary>
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(accounts => new GetLeaderboardResult
            {
                Leaderboard = accounts.Where(a => a.Statistics.ContainsKey(request.StatisticName))
                    .OrderByDescending(a => a.Statistics[request.StatisticName])
                    .Skip(request.StartPosition)
                    .Take(request.MaxResultsCount)
                    .Select((a, i) => new PlayerLeaderboardEntry
                    {
                        PlayFabId = a.PlayFabId,
                        DisplayName = a.DisplayName,
                        StatValue = a.Statistics[request.StatisticName],
                        Position = request.StartPosition + i
                    }).ToList()
            }, resultCallback, errorCallback);
        }

        /// <summary>
        /// The named player's statistics and user data, as asked; of another player, the public
        /// records only.
        /// </summary>
        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(accounts =>
            {
                Account account = accounts.Find(a => a.PlayFabId == (request.PlayFabId ?? signedIn)) ?? throw new Failure(PlayFabErrorCode.AccountNotFound, "No account has this id.");
                // A null InfoRequestParameters throws NullReferenceException, which Call does not
                // catch, so it leaves the call instead of reaching errorCallback; PlayFab answers
                // such a request with an error.
                GetPlayerCombinedInfoRequestParams asked = request.InfoRequestParameters;
                return new GetPlayerCombinedInfoResult
                {
                    PlayFabId = account.PlayFabId,
                    InfoResultPayload = new GetPlayerCombinedInfoResultPayload
                    {
                        PlayerStatistics = asked.GetPlayerStatistics ? account.Statistics.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList() : null,
                        UserData = asked.GetUserData ? account.Data.Where(d => account.PlayFabId == signedIn || d.Value.Permission == UserDataPermission.Public).ToDictionary(d => d.Key, d => d.Value) : null
                    }
                };
            }, resultCallback, errorCallback);
        }
    }
}
