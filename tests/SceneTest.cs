using System;
using System.IO;
using System.Text.RegularExpressions;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scene that MainScene builds through the console player, on devices (UNITY_DATA
/// folders) that share one PlayFab title file, all in a temporary folder.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory("game-tests").FullName;
    readonly StringWriter output = new StringWriter();
    ConsolePlayer console;
    protected GameHandler game;

    /// <summary>
    /// Starts the game on that device, as the start does, and runs its first frame.
    /// </summary>
    protected void Start(string device = "a", string title = "title.json")
    {
        Use(device, title);
        UnityEngine.Random.InitState(7);
        game = MainScene.Load();
        console = new ConsolePlayer(TextReader.Null, output);
    }

    void Use(string device, string title = "title.json")
    {
        Environment.SetEnvironmentVariable("UNITY_DATA", Path.Combine(folder, device));
        Environment.SetEnvironmentVariable("PLAYFAB_DATA", Path.Combine(folder, title));
    }

    /// <summary>
    /// Runs the console commands and returns what they printed.
    /// </summary>
    protected string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            console.Execute(command);
        }
        return output.ToString().Substring(start);
    }

    protected string Show(string name) => Do("show " + name);

    protected bool Shown(string name) => !Show(name).StartsWith("No active");

    protected static int Count(string shown, string pattern) => Regex.Matches(shown, pattern, RegexOptions.Multiline).Count;

    /// <summary>
    /// A new device signs in and creates "Jo Doe (nick)", 27, with the second avatar: the menu shows.
    /// </summary>
    protected void NewPlayer(string device = "a", string nick = "Jojo")
    {
        Start(device);
        Do("wait 5", "type nickNameInput " + nick, "type firstNameInput Jo", "type lastNameInput Doe", "type ageInput 27",
            "click female", "click plusArrow", "click startButton");
    }

    /// <summary>
    /// The device comes back with these saved values and continues to the menu.
    /// </summary>
    protected void Returning(string device, params (string key, int value)[] saved)
    {
        Use(device);
        foreach (var (key, value) in saved)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Start(device);
        Do("wait 5", "click continue");
    }

    /// <summary>
    /// Waits, a second at a time, until the named object shows.
    /// </summary>
    protected void WaitFor(string name, int seconds = 120)
    {
        for (int i = 0; i < seconds && !Shown(name); i++)
        {
            Do("wait 1");
        }
        Assert.True(Shown(name), name + " never showed");
    }

    /// <summary>
    /// Answers what shows on top (a battle result: continue; an item event: the first item; a
    /// battle event: defend), or else waits a second.
    /// </summary>
    protected void Answer() =>
        Do(Shown("battleResultPanel") ? "click continue" : Shown("itemSelectionPanel") ? "click item1" : Shown("doBattlePanel") ? "click defend" : "wait 1");

    /// <summary>
    /// Sets every living rival's base stats, and the same item bonus on each.
    /// </summary>
    protected void Rivals(int strength, int agility, int defence, int bonus = 0)
    {
        foreach (Person p in game.battle.alive)
        {
            (p.strength, p.agility, p.defence) = (strength, agility, defence);
            (p.bonusStrength, p.bonusAgility, p.bonusDefence) = (bonus, bonus, bonus);
        }
    }

    /// <summary>
    /// The signed-in player's statistics and user data on the service.
    /// </summary>
    protected static GetPlayerCombinedInfoResultPayload Service()
    {
        GetPlayerCombinedInfoResultPayload payload = null;
        var request = new GetPlayerCombinedInfoRequest
        {
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetPlayerStatistics = true, GetUserData = true }
        };
        PlayFabClientAPI.GetPlayerCombinedInfo(request, result => payload = result.InfoResultPayload, error => Assert.Fail(error.GenerateErrorReport()));
        return payload;
    }

    protected static int Statistic(string name) => Service().PlayerStatistics.Find(s => s.StatisticName == name).Value;

    public void Dispose() => Directory.Delete(folder, true);
}
