/*
 * Tests the rules underneath the jobs by calling battle, player and stats code directly, then
 * checking the screen and saved values in the same MainScene setup as the job tests. Lists such as
 * alive and dead are trimmed or edited in place so that each rule can be reached quickly. Rivals
 * fixes rival numbers so that results are deterministic.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, in the scene that MainScene builds.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void Duel_StrongerAttackerKillsDefenderWeakerDiesTieKillsNobody()
    {
        NewPlayer();
        Do("click easy");
        Person attacker = game.battle.alive[0];
        int dead = game.battle.dead.Count;
        // Each duel resets the rivals to the same fixed numbers, sets only the attacker's
        // strength, and runs one round.
        void Duel(int strength)
        {
            Rivals(0, 0, 40);
            attacker.strength = strength;
            game.battle.BattleRound(attacker);
        }

        // Against the fixed 40, a strength of 40 ties and nobody dies, 41 kills a rival, and 39
        // gets the attacker killed.
        Duel(40);
        Assert.Equal(dead, game.battle.dead.Count);
        Duel(41);
        Person victim = game.battle.dead.Last();
        Assert.Equal(dead + 1, game.battle.dead.Count);
        Assert.NotSame(attacker, victim);
        Assert.True(victim.deathCross.activeSelf);
        Assert.Contains(attacker.firstName + " " + attacker.lastName + " managed to kill " + victim.firstName + " " + victim.lastName, Show("globalBox"));
        Duel(39);
        Assert.Same(attacker, game.battle.dead.Last());
    }

    [Fact]
    public void PlayerChoices_KillTakesItemsDefendAndRunCompareTheirStats()
    {
        NewPlayer();
        Do("click easy");
        WaitFor("doBattlePanel");
        // Every rival gets an item first, so the one the player kills carries items to hand over.
        foreach (Person p in game.battle.alive)
        {
            game.battle.ItemRound(p);
        }
        Rivals(30, 5, 0);
        string result = Do("click attack", "show battleResultPanel");
        Person killed = game.battle.dead.Last();
        Assert.Contains("<BattleResult PlayerWin=True>", result);
        Assert.Contains("You managed to kill " + killed.firstName + " " + killed.lastName, Show("playerBox"));
        Assert.True(killed.deathCross.activeSelf);
        Assert.Equal(1, game.player.kills);
        // The player starts with no items, so after the kill the player's count equals everything
        // the victim carried.
        Assert.Equal(killed.weapons.Count, game.player.items.Count);
        Do("click continue");

        WaitFor("doBattlePanel");
        Rivals(50, 5, 0, 10);
        result = Do("click defend", "show battleResultPanel");
        Assert.Contains("player1Text \"DEF\"", result);
        // Defending reports the damage as 60 minus the player's defence and defence bonus.
        Assert.Contains("damageText \"-" + (60 - game.player.defence - game.player.bonusDefence) + "\"", result);
        Do("click continue");

        WaitFor("doBattlePanel");
        Rivals(30, 0, 0);
        // A successful run ends the encounter at once, with no result panel, and goes back to
        // idle.
        Assert.Contains("YOU managed to escape succesfully!", Do("click run", "show playerBox"));
        Assert.False(Shown("battleResultPanel") || Shown("doBattlePanel"));
        Assert.True(Shown("idlePanel"));
    }

    [Fact]
    public void Rounds_AfterThePlayersKillDrawOnlyLivingRivals()
    {
        NewPlayer();
        Do("click easy");
        // Only two rivals are kept. The second is killed by the player, so only one living rival
        // can be drawn.
        game.battle.alive.RemoveRange(2, game.battle.alive.Count - 2);
        Person survivor = game.battle.alive[0], killed = game.battle.alive[1];
        game.battle.KillPlayer(killed, game.player.PlayerPerson(), true);
        game.player.defence = 500;
        // The loop stops when the survivor is marked as the last person, or after 90 answers.
        for (int i = 0; i < 90 && !survivor.lastPerson; i++)
        {
            Answer();
        }
        Assert.True(survivor.lastPerson);
        Assert.Equal(new[] { survivor }, game.battle.alive);
        Assert.DoesNotContain(survivor, game.battle.dead);
    }

    [Fact]
    public void LastRival_BeatenWinsTheMatchOnceBeatingThePlayerEndsItClosingTheBattle()
    {
        // Cuts the rivals down to a single one marked as the last person and sets all its numbers
        // to the given value.
        void LastRival(int stats)
        {
            WaitFor("doBattlePanel");
            game.battle.alive.RemoveRange(1, game.battle.alive.Count - 1);
            game.battle.alive[0].lastPerson = true;
            Rivals(stats, stats, stats);
        }
        NewPlayer();
        Do("click easy");
        // Losing to the last rival ends the match in second place, and no win is saved.
        LastRival(300);
        Assert.Contains("positionText \"You placed 2/50!\"", Do("click attack", "show endBattlePanel"));
        Assert.False(Shown("battleResultPanel") || Shown("doBattlePanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("wins"));

        Do("click continue", "click easy");
        LastRival(0);
        // Beating the last rival wins. The wait lets the end screen open, and the saved totals
        // then show one win over two matches.
        Assert.Contains("positionText \"You win!\"", Do("click attack", "wait 12", "show endBattlePanel"));
        Assert.Equal((1, 2), (PlayerPrefs.GetInt("wins"), PlayerPrefs.GetInt("matchesPlayed")));
    }

    [Fact]
    public void LevelUp_OneCallGainsEveryLevelItsXpReachesWithTwoPointsEachUpTo100()
    {
        NewPlayer();
        // Starting from level 1, 65 XP is enough for three levels, at two points each, which gives
        // 6. The next threshold becomes 100.
        PlayerStats.curXp = 65;
        game.stats.LevelUp();
        Assert.Equal((4, 6, 100), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("skillPoints"), PlayerPrefs.GetInt("nextXp")));
        Assert.Contains("skillPointsText \"6\\nSkill Points\"", Show("mainPanel"));

        // A very large XP total stops at level 100: 99 levels gained times 2 gives 198 points.
        PlayerStats.curXp = 1000000;
        game.stats.LevelUp();
        Assert.Equal((100, 198), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("skillPoints")));
    }

    [Fact]
    public void Difficulty_StandardOpensAtLevel15AndHardAt50()
    {
        NewPlayer();
        Returning("a", ("level", 15));
        string menu = Show("mainPanel");
        Assert.Contains("standard [button]\n    label \"Standard\"", menu);
        Assert.Contains("hard [button, not interactable]\n    label \"Locked until Level 50\"", menu);
        string battle = Do("click standard", "show battlePanel");
        // Standard mode makes 99 rivals and 150 items. Hard mode, below, makes 199 rivals and 250
        // items.
        Assert.Equal(99, Count(battle, @"^    person\(Clone\) \[button\]"));
        Assert.Equal(150, Count(battle, @"^    item\(Clone\)"));

        Returning("a", ("level", 50));
        Assert.Contains("hard [button]\n    label \"HARD MODE\"", Show("mainPanel"));
        battle = Do("click hard", "show battlePanel");
        Assert.Equal(199, Count(battle, @"^    person\(Clone\) \[button\]"));
        Assert.Equal(250, Count(battle, @"^    item\(Clone\)"));
        Assert.Matches("leftText \"(199|200)/200 Left\"", battle);
    }

    [Fact]
    public void EndScreen_XpForItemsAndBattlesRoundsDownAndTotalsAreSaved()
    {
        NewPlayer();
        Returning("a", ("level", 15));
        Do("click standard");
        // Fixing kills, battles and items makes the XP exact: 3 kills give +9, and 7 items give
        // +3, which shows that item XP is rounded down.
        game.player.kills = 3;
        game.player.battles = 5;
        game.player.items.Clear();
        game.player.items.AddRange(game.items.Take(7));
        game.Endbattle(true);
        string end = Show("endBattlePanel");
        foreach (string line in new[] { "positionText \"You win!\"", "killsText \"Kills: 3(+9)\"", "itemsText \"Items: 7(+3)\"", "battlesText \"Battles: 5(+6)\"", "totalXpText \"Total XP: 18\"" })
        {
            Assert.Contains(line, end);
        }
        // The total of 18 is 9 + 3 + 6, saved as curXp together with the win, the match and the
        // kill total.
        Assert.Equal((1, 1, 18, 3), (PlayerPrefs.GetInt("wins"), PlayerPrefs.GetInt("matchesPlayed"), PlayerPrefs.GetInt("curXp"), PlayerPrefs.GetInt("totalKills")));
        Assert.Equal((1, 3), (Statistic("wins"), Statistic("totalKills")));
    }

    [Fact]
    public void TakenNickname_ShowsNoticeAndKeepsCreationOpen()
    {
        NewPlayer("a", "Jojo");
        Start("b");
        // A second device asks for a nickname already registered by the first.
        Do("wait 5", "type nickNameInput Jojo", "type firstNameInput Bo", "type lastNameInput Bee", "type ageInput 30", "click male", "click startButton");
        Assert.Contains("userNameNotAvailable <NotAvailable> \"That nickname is taken.\"", Show("characterCreationPanel"));
        Assert.False(Shown("mainPanel"));
        // A rejected nickname saves nothing, so "played" stays 0 until a free name is accepted
        // below.
        Assert.Equal(0, PlayerPrefs.GetInt("played"));

        Do("type nickNameInput Bobo", "click startButton");
        Assert.False(Shown("userNameNotAvailable"));
        Assert.Contains("menuNameText \"Bo Bee\\n(Bobo)\"", Show("mainPanel"));
    }

    [Fact]
    public void SignedOut_GameGoesOnWithoutTheService()
    {
        NewPlayer();
        // Pointing Start at a title file that is not there leaves the game signed out.
        Start("a", "missing/title.json");
        // A saved profile still reaches the menu without the service.
        Assert.Contains("menuNameText \"Jo Doe\\n(Jojo)\"", Do("wait 5", "click continue", "show mainPanel"));
        Assert.False(PlayerStats.loggedIn);

        Start("b", "missing/title.json");
        // A new player cannot finish creation while signed out. The form stays open and no
        // taken-name notice is shown.
        Do("wait 5", "type nickNameInput Bobo", "type firstNameInput Bo", "type lastNameInput Bee", "type ageInput 30", "click male", "click startButton");
        Assert.True(Shown("characterCreationPanel"));
        Assert.False(Shown("userNameNotAvailable"));
        Assert.False(Shown("mainPanel"));
    }
}
