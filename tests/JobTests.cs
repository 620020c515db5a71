/*
 * Plays each job from start to finish through the scene's text console: Do sends commands such as
 * click, type and wait and returns what the show commands print. Show and Shown read single
 * objects, and Count counts regex matches in a dump. NewPlayer and Returning set up a saved
 * profile on a named device, and Start boots MainScene. Service and Statistic read back what was
 * sent to the online service. Each test checks both the screen text and the values stored in
 * PlayerPrefs or the static PlayerStats, so it covers what the player sees and what the game
 * keeps.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, played from MainScene with the console player's commands.
/// </summary>
public class JobTests : SceneTest
{
    [Fact]
    public void Start_SplashShowsFiveSecondsThenSignInChoosesCreationPanel()
    {
        Start();
        // The splash is still up at 4.9 seconds. One more tenth of a second reaches the
        // five-second mark, where sign-in has finished and the creation panel replaces it.
        Assert.Contains("startPanel \"Signing in...\"", Do("wait 4.9", "show Canvas"));
        string canvas = Do("wait 0.1", "show Canvas");
        Assert.DoesNotContain("startPanel", canvas);
        Assert.Contains("characterCreationPanel", canvas);
        Assert.True(PlayerStats.loggedIn);
    }

    [Fact]
    public void CreateCharacter_RegistersNicknameShowsMenuAndSendsUserData()
    {
        Start();
        // The form is filled in before any gender is picked, and the start button stays hidden
        // until the female click below.
        Do("wait 5", "type nickNameInput Jojo", "type firstNameInput Jo", "type lastNameInput Doe", "type ageInput 27");
        Assert.False(Shown("startButton"));
        Assert.Contains("female [button] image:none colour:1,0.8,0,1", Do("click female", "show female"));
        // With no minus arrow, the carousel starts on its first avatar. Five steps forward, one
        // back and one forward give a net five, which lands on avatar6. That is also the last one,
        // so the plus arrow disappears.
        Assert.False(Shown("minusArrow"));
        string panel = Do("click plusArrow", "click plusArrow", "click plusArrow", "click plusArrow", "click plusArrow", "click minusArrow", "click plusArrow", "show characterCreationPanel");
        Assert.Contains("avatarImage image:avatar6", panel);
        Assert.DoesNotContain("plusArrow", panel);
        Assert.Contains("minusArrow [button]", panel);

        string menu = Do("click startButton", "show mainPanel");
        Assert.Contains("menuNameText \"Jo Doe\\n(Jojo)\"", menu);
        Assert.Contains("menuAvatarImg image:avatar6", menu);
        Assert.False(Shown("characterCreationPanel"));
        var data = Service().UserData;
        // The sent avatarId is "5" while the image shown is avatar6, so the stored id counts from
        // zero. The full name is joined with the nickname in parentheses.
        Assert.Equal(new[] { "Jo Doe (Jojo)", "5", "27", "Female" }, new[] { "fullName", "avatarId", "age", "gender" }.Select(k => data[k].Value));
    }

    [Fact]
    public void ReturningDevice_WelcomesBackThenContinuesToMenu()
    {
        NewPlayer();
        Start();
        // A device with a saved profile skips creation and opens the welcome panel after the same
        // five-second splash.
        string welcome = Do("wait 5", "show existingCharacterPanel");
        Assert.Contains("avatarImg image:avatar2", welcome);
        Assert.Contains("nameText \"Jojo\"", welcome);
        Assert.Contains("menuNameText \"Jo Doe\\n(Jojo)\"", Do("click continue", "show mainPanel"));
        Assert.False(Shown("existingCharacterPanel"));
    }

    [Fact]
    public void Menu_ShowsProfileAndLocksAndSendsEightStatistics()
    {
        NewPlayer();
        Returning("a", ("wins", 2), ("totalKills", 7), ("curXp", 5), ("strength", 45));
        string menu = Show("mainPanel");
        // Bars are fractions: 5 of 10 XP fills 0.50, and a strength of 45 fills 0.45, so the
        // strength bar scales against 100. Both harder modes stay locked at level 1.
        foreach (string line in new[] { "menuAgeText \"Age: 27\"", "menuGenderText \"Female\"", "menuKillsText \"Kills: 7\"", "menuWinsText \"Wins: 2\"",
            "menuXpText \"XP: 5/10\"", "menuXpBar image:none fill:0.50", "menuStrengthBar image:none fill:0.45", "menuStrengthText \"45\"",
            "skillPointsText \"0\\nSkill Points\"", "standard [button, not interactable]\n    label \"Locked until Level 15\"",
            "hard [button, not interactable]\n    label \"Locked until Level 50\"" })
        {
            Assert.Contains(line, menu);
        }
        // Exactly these eight names are sent, sorted here so that the order of sending does not
        // matter.
        Assert.Equal("agility defence level matchesPlayed smarts strength totalKills wins", string.Join(" ", Service().PlayerStatistics.Select(s => s.StatisticName).Order()));
        Assert.Equal((2, 7, 45), (Statistic("wins"), Statistic("totalKills"), Statistic("strength")));
    }

    [Fact]
    public void SkillPoints_EachClickRaisesAStatAndSavesUntilNoneRemain()
    {
        NewPlayer();
        Returning("a", ("skillPoints", 2));
        // Stats start at 10, so each click brings one stat to 11 and uses one of the two points.
        // When no points remain, the upgrade buttons are refused.
        string menu = Do("click upgradeStrength", "click upgradeSmarts", "show mainPanel");
        Assert.Contains("menuStrengthText \"11\"", menu);
        Assert.Contains("menuSmartsText \"11\"", menu);
        Assert.Contains("skillPointsText \"0\\nSkill Points\"", menu);
        Assert.Contains("upgradeAgility is not interactable.", Do("click upgradeAgility"));
        Assert.Equal((11, 10, 0), (PlayerPrefs.GetInt("strength"), PlayerPrefs.GetInt("agility"), PlayerPrefs.GetInt("skillPoints")));
        Assert.Equal(11, Statistic("smarts"));
    }

    [Fact]
    public void Easy_StartsMatchWith49RivalsAnd100Items()
    {
        NewPlayer();
        string battle = Do("click easy", "show battlePanel");
        Assert.False(Shown("mainPanel"));
        // Easy mode makes 49 rival cards plus the player, which is 50 contestants, and 100 items.
        // Either 49 or 50 are reported left, depending on whether a round has already run by the
        // time the panel is shown.
        Assert.Equal(49, Count(battle, @"^    person\(Clone\) \[button\]"));
        Assert.Equal(100, Count(battle, @"^    item\(Clone\)"));
        Assert.Matches("leftText \"(49|50)/50 Left\"", battle);
        foreach (string line in new[] { "nameText \"Jo Doe(Jojo)\"", "healthText \"HP: 100/100\"", "xPText \"0/10xp\"", "strengthText \"10\"", "bonusStrText \"(+0)\"" })
        {
            Assert.Contains(line, battle);
        }
    }

    [Fact]
    public void RivalRounds_LogDuelsMarkTheDeadAndCountDown()
    {
        NewPlayer();
        // The high defence keeps the player alive through the long run of rounds below.
        Returning("a", ("defence", 500));
        Do("click easy");
        // Answer is called repeatedly so that events which would pause the rounds are dealt with
        // and the countdown keeps going.
        for (int i = 0; i < 150; i++)
        {
            Answer();
        }
        Assert.Contains(" was killed by ", Show("globalBox"));
        Assert.Contains(" managed to kill ", Show("globalBox"));
        // Reads the number between the first quote and the slash: leftText "37/50 Left" gives 37.
        int left = int.Parse(Show("leftText").Split('"', '/')[1]);
        Assert.InRange(left, 2, 48);
        // Every contestant no longer left has a death cross on their card, so the crosses account
        // for 50 minus the number left.
        Assert.Equal(50 - left, Count(Show("personList"), "^    deathCross"));

        // With the item pool emptied, the remaining loop can only run rival rounds until two
        // contestants are left.
        game.items.Clear();
        for (int i = 0; i < 600 && !Show("leftText").Contains("\"2/50"); i++)
        {
            Answer();
        }
        Assert.Contains("leftText \"2/50 Left\"", Show("leftText"));
    }

    [Fact]
    public void ItemEvent_PickAddsBonusLogsItAndReturnsToIdle()
    {
        NewPlayer();
        Do("click easy");
        WaitFor("itemSelectionPanel");
        // The expected values are read from the item actually offered, because offers are random.
        Item offered = game.ItemSelector.item2;
        Assert.Equal(3, Count(Show("itemSelectionPanel"), "^    statBonusText \"(\\+\\d+ (Str|Def|Agi|Smt))+\"$"));
        Assert.Contains("statBonusText \"" + offered.bonusString() + "\"", Show("item2"));
        int pool = game.items.Count;

        Do("click item2");
        Assert.Contains("text \"YOU picked up a - '" + offered.weaponName + "'\"", Show("playerBox"));
        Assert.True(Shown("idlePanel"));
        Assert.False(Shown("itemSelectionPanel"));
        // Strength and defence bonuses are shown separately as "(+n)", while agility is shown
        // already added to its base of 10.
        Assert.Contains("bonusStrText \"(+" + offered.strBoost + ")\"", Show("bonusStrText"));
        Assert.Contains("agilityText \"" + (10 + offered.agiBoost) + "\"", Show("agilityText"));
        Assert.Contains("bonusDefText \"(+" + offered.defBoost + ")\"", Show("bonusDefText"));
        // A picked item leaves the shared pool, so it cannot be offered again.
        Assert.Equal(pool - 1, game.items.Count);
        Assert.DoesNotContain(offered, game.items);
    }

    [Fact]
    public void BattleEvent_PausesRoundsShowsResultAndContinueAppliesDamageOnce()
    {
        NewPlayer();
        Do("click easy");
        WaitFor("doBattlePanel");
        string rounds = Show("globalBox") + Show("leftText");
        // While the battle choice is open, a 25-second wait changes neither the log nor the count,
        // so rival rounds pause.
        Assert.Equal(rounds, Do("wait 25", "show globalBox", "show leftText"));
        Assert.False(Shown("itemSelectionPanel"));
        Assert.Equal(1, game.player.battles);

        // Fixes the rivals' numbers so that the outcome and damage asserted below do not depend on
        // chance.
        Rivals(30, 5, 40, 10);
        string result = Do("click attack", "show battleResultPanel");
        foreach (string line in new[] { "playerNameText \"Jo Doe\"", "playerKills \"Kills: 0\"", "player1Text \"STR\"", "playerScoreText \"10\"",
            "player2Text \"DEF\"", "enemyScoreText \"50\"", "damageText \"-40\"", "<BattleResult PlayerWin=False>" })
        {
            Assert.Contains(line, result);
        }
        Assert.Matches("enemyNameText \"\\w+ \\w+\"", result);
        // Damage is shown on the result panel but only taken from HP when continue is clicked: 100
        // becomes 60, which matches "-40".
        Assert.Contains("HP: 100/100", Show("healthText"));
        Assert.Contains("HP: 60/100", Do("click continue", "show healthText"));
        Assert.True(Shown("idlePanel"));
        Assert.False(Shown("battleResultPanel"));
    }

    [Fact]
    public void ClickingCard_PreviewsContestantWithBioAndItems()
    {
        NewPlayer();
        Do("click easy");
        // The console counts cards from 1, so "person(Clone) 3" is the third card, which is
        // allPeople[2].
        Person rival = game.battle.allPeople[2];
        rival.traits = new() { "Brave", "Loud" };
        // Gives the rival at least one item, so that the preview has an item line to check.
        game.battle.ItemRound(rival);
        string preview = Do("click person(Clone) 3", "show previewPanel");
        foreach (string line in new[] { "nameText \"" + rival.firstName + " " + rival.lastName + "\"", "ageText \"Age: " + rival.age + "\"",
            "genderText \"" + rival.gender + "\"", "killsText \"Kills: " + rival.kills + "\"", "bioText \"Brave, Loud\"",
            "strengthText \"" + rival.GetStrength() + "\"", "bonusStrText \"(+" + rival.bonusStrength + ")\"",
            "item(Clone)\n      nameText \"" + rival.weapons.Last().weaponName + "\"" })
        {
            Assert.Contains(line, preview);
        }

        rival.traits.Clear();
        // Closing and reopening the card reads the person again, so the cleared traits fall back
        // to the default bio text.
        preview = Do("click close", "click person(Clone) 3", "show previewPanel");
        Assert.Contains("bioText \"This person has no bio...\"", preview);
        Assert.Equal(rival.weapons.Count, Count(preview, @"^    item\(Clone\)"));
    }

    [Fact]
    public void Death_EndsMatchSavesProfileAndMenuIsReadyForAnother()
    {
        NewPlayer();
        Do("click easy");
        // Every fight is set up to be lost, and the loop repeats until the player's death ends the
        // match.
        while (!Shown("endBattlePanel"))
        {
            WaitFor("doBattlePanel");
            Rivals(30, 5, 60);
            Do("click attack", "click continue");
        }
        string end = Show("endBattlePanel");
        Assert.Matches("positionText \"You placed \\d+/50!\"", end);
        // Two battles with no kills or items earn 1 XP in total, which is saved as curXp 1 along
        // with one match played and no win.
        foreach (string line in new[] { "killsText \"Kills: 0(+0)\"", "itemsText \"Items: 0(+0)\"", "battlesText \"Battles: 2(+1)\"", "totalXpText \"Total XP: 1\"" })
        {
            Assert.Contains(line, end);
        }
        Assert.Equal((1, 1, 0), (PlayerPrefs.GetInt("matchesPlayed"), PlayerPrefs.GetInt("curXp"), PlayerPrefs.GetInt("wins")));
        Assert.Equal(1, Statistic("matchesPlayed"));
        // After the end screen, no further battle or item events open even after 20 seconds.
        Do("wait 20");
        Assert.False(Shown("doBattlePanel") || Shown("itemSelectionPanel"));

        Assert.Contains("menuXpText \"XP: 1/10\"", Do("click continue", "wait 30", "show mainPanel"));
        Assert.False(Shown("battlePanel"));
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("matchesPlayed"), PlayerPrefs.GetInt("wins")));
        // A second match starts fresh: a full set of 49 rival cards, full health and no leftover
        // end panel.
        string next = Do("click easy", "show battlePanel");
        Assert.Equal(49, Count(next, @"^    person\(Clone\) \[button\]"));
        Assert.Contains("healthText \"HP: 100/100\"", next);
        Assert.DoesNotContain("endBattlePanel", next);
    }

    [Fact]
    public void Leaderboards_RankThePlayersOfSeveralDevices()
    {
        // Three devices share one service. Ann and Bob are given saved stats, and Cid keeps the
        // defaults.
        NewPlayer("a", "Ann");
        Returning("a", ("wins", 5), ("totalKills", 1), ("matchesPlayed", 9), ("level", 3), ("smarts", 33));
        NewPlayer("b", "Bob");
        Returning("b", ("wins", 2), ("totalKills", 8), ("matchesPlayed", 3));
        NewPlayer("c", "Cid");
        // The load screen covers the board for two seconds, so it is still up at 1.9 and gone by
        // 2.0.
        Assert.Contains("loadScreen", Do("click leaderboards", "wait 1.9", "show Canvas"));
        string board = Do("wait 0.1", "show leaderboardPanel");
        Assert.False(Shown("loadScreen"));
        Assert.StartsWith("leaderboardPanel <Open>\n  avatarImage image:avatar2\n", board);
        // The leader appears in the header with the full name "Jo Doe" from NewPlayer. The others
        // appear as ranked entries, and the button for the open board is greyed out.
        foreach (string line in new[] { "firstNameText \"Jo Doe (Ann)\"", "firstLevelText \"Level 3\"", "firstWinsText \"Wins: 5\"", "firstMatchesText \"Matches: 9\"",
            "firstKillsText \"Kills: 1\"", "smartsImage image:none fill:0.33", "firstSmartsText \"33\"",
            "positionText \"#2\"\n        scoreText \"Wins: 2\"\n        nameText \"Bob\"", "positionText \"#3\"\n        scoreText \"Wins: 0\"\n        nameText \"Cid\"",
            "wins [button, not interactable]", "kills [button]" })
        {
            Assert.Contains(line, board);
        }

        // Ranking by kills puts Bob (8) above Ann (1). The wins view is removed rather than
        // hidden.
        board = Do("click kills", "wait 2", "show leaderboardPanel");
        Assert.Contains("firstNameText \"Jo Doe (Bob)\"", board);
        Assert.Contains("positionText \"#2\"\n        scoreText \"Kills: 1\"\n        nameText \"Ann\"", board);
        Assert.DoesNotContain("winsView", board);
        Assert.Contains("kills [button, not interactable]", board);
        board = Do("click matches", "wait 2", "show leaderboardPanel");
        Assert.Contains("positionText \"#2\"\n        scoreText \"Played: 3\"\n        nameText \"Bob\"", board);
        // With three players, the leader is in the header and only the other two are entries.
        Assert.Equal(2, Count(board, @"^      entry\(Clone\)"));
    }

    [Fact]
    public void Link_HandsTheGamePageToThePlatform()
    {
        NewPlayer();
        // The console writer is swapped only for the duration of the click and restored in
        // finally, so later output still reaches the real console even if Do throws.
        TextWriter console = Console.Out;
        var platform = new StringWriter();
        Console.SetOut(platform);
        try
        {
            Do("click link");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("Open URL: https://example.com/", platform.ToString().Trim());
    }
}
