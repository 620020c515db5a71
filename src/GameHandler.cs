/*
 * Acts as the hub that the other components reach each other through. StartBattle sets the rival
 * stat range, XP multiplier and match sizes by difficulty, generates the rivals and swaps to the
 * battle panel. Endbattle shows the placing and an XP breakdown, adds to the lasting PlayerStats
 * totals, levels up, and stops both the player's and the rivals' timers. ResetGame returns to the
 * main panel and clears the generated rivals and items, player bonuses, health and the dead list
 * for another match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameHandler : MonoBehaviour
{
    public List<Person> people;
    public List<Item> items;

    public PersonPreviewer previewer;
    public PersonGenerator personGenerator;
    public ItemGenerator itemGenerator;
    public ItemSelector ItemSelector;

    public BattleHandler battle;
    public PlayerHandler player;
    public PlayerStats stats;
    public EventHandler events;

    public GameObject endBattlePanel;
    public Text positionText, killsText, itemsText, battlesText, totalXpText;

    public GameObject mainPanel;
    public GameObject battlePanel;
    public int xpMultiplier;
    public int numPeople, numItems;

    public void DisplayPerson(int personId)
    {
        // personId indexes the fixed allPeople array, so ids stay valid as rivals die.
        previewer.DisplayCharacter(battle.allPeople[personId]);
    }

    /// <summary>
    /// Difficulty 0, 1 or 2; any other value keeps the previous settings. Rival counts of 49, 99
    /// and 199 make fields of 50, 100 and 200 with the player.
    /// </summary>
    public void StartBattle(int difficulty)
    {
        if(difficulty == 0)
        {
            personGenerator.maxStat = 75;
            personGenerator.minStat = 25;
            xpMultiplier = 1;
            numPeople = 49;
            numItems = 100;
        }
        if (difficulty == 1)
        {
            personGenerator.maxStat = 170;
            personGenerator.minStat = 90;
            xpMultiplier = 3;
            numPeople = 99;
            numItems = 150;
        }
        if (difficulty == 2)
        {
            personGenerator.maxStat = 800;
            personGenerator.minStat = 250;
            xpMultiplier = 8;
            numPeople = 199;
            numItems = 250;
        }

        // Only rivals are generated here; numItems is read later by ItemGenerator.GenerateItems.
        personGenerator.GeneratePeople(numPeople);
        mainPanel.SetActive(false);
        battlePanel.SetActive(true);
        player.UpdateInfo();
    }

    public void Endbattle(bool win)
    {
        if (win)
        {
            positionText.text = ("You win!");
        }
        else
        {
            // Both the position and the total count the player too, as the "Left" count does.
            positionText.text = ("You placed " + battle.GetPosition() + "/" + (battle.allPeople.Length + 1) + "!");
        }

        // Item and battle counts are floored by integer division: multiplier 3 with 5 kills, 9
        // items and 7 battles gives 15 + 2×3 + 3×3 = 30 XP.
        int killXp = player.kills * xpMultiplier;
        int itemXp = (player.items.Count / 4) * xpMultiplier;
        int battleXp = (player.battles / 2) * xpMultiplier;
        int totalXp = killXp + itemXp + battleXp;
        killsText.text = "Kills: " + player.kills + "(+" + killXp +")";
        itemsText.text = "Items: " + player.items.Count + "(+" + itemXp + ")";
        battlesText.text = "Battles: " + player.battles + "(+" + battleXp + ")";
        totalXpText.text = "Total XP: " + totalXp;
        // These static totals outlast the match, and LevelUp runs after the new XP is added.
        PlayerStats.curXp += totalXp;
        PlayerStats.totalKills += player.kills;
        PlayerStats.matchesPlayed++;
        if (win)
        {
            PlayerStats.wins++;
        }
        stats.LevelUp();
        // The player's events and the rivals' rounds end with the match, and no battle or battle
        // result stays open into the next.
        player.CancelInvoke("DoEvent");
        battle.CancelInvoke("RoundSelector");
        player.doBattlePanel.SetActive(false);
        player.battleResult.battleResultPanel.SetActive(false);
        endBattlePanel.SetActive(true);
        endBattlePanel.GetComponent<Animator>().Play("GameFinishScreen");
    }

    public void ResetGame()
    {
        mainPanel.SetActive(true);
        battlePanel.SetActive(false);
        // Clearing generatedItems also empties game.items whenever GenerateItems has made them the
        // same list.
        personGenerator.generatedPeople.Clear();
        itemGenerator.generatedItems.Clear();
        player.bonusAgility = 0;
        player.bonusStrength = 0;
        player.bonusDefence = 0;
        player.bonusSmarts = 0;
        player.curHp = 100;
        player.battles = 0;
        player.items.Clear();
        // The rivals' pending round ends with the match.
        battle.CancelInvoke("RoundSelector");

        foreach(GameObject p in personGenerator.generatedObjects)
        {
            Destroy(p);
        }
        foreach(GameObject i in itemGenerator.generatedObjects)
        {
            Destroy(i);
        }
        personGenerator.generatedObjects.Clear();
        itemGenerator.generatedObjects.Clear();
        // Emptying dead keeps this match's losers out of the next match's pruning.
        battle.dead.Clear();

        events.ClearPanels();
        Debug.Log("Reset");
    }
}
