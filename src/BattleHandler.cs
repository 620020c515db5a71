/*
 * Runs the rivals' side of a match on a timer. Initiate fixes the full roster in allPeople, shares
 * the live rival list as alive, and starts the rounds. Each round, RoundSelector picks a random
 * living rival and either hands them an item from the pool or fights them against another rival,
 * then reschedules itself with Invoke after a random delay. DoBattle decides the loser, and
 * KillPlayer records them in dead, which is pruned from alive around each round. Pause and Play
 * cancel and re-arm the pending round, and Update drains the timer bar and shows how many remain,
 * counting the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleHandler : MonoBehaviour
{
    public enum BattleType
    {
        Item,
        Battle,
        Stamina,
        Confidence,
        Humour,
    }
    public GameHandler game;
    public Person[] allPeople;
    public List<Person> alive;
    public List<Person> dead;
    public BattleType roundType;
    public Transform personList;
    public GameObject personPrefab;
    public GameObject battlePanel;
    public List<Person> spawned;
    public List<GameObject> spawnedObjects;
    public GameObject battleResultPrefab;
    public Transform battleResultPanel;
    public List<GameObject> spawnedResults;
    public int roundNum = 0;
    public float eventTimer;
    public float currentTimer;
    public Image timerImage;
    private bool paused;
    public Text leftText;

    public void Initiate()
    {
        allPeople = game.people.ToArray();
        // alive is the same list object as game.people, so pruning alive also removes rivals from
        // game.people; allPeople is a separate array that keeps everyone for previews and totals.
        alive = game.people;
        // The rounds start first, so that a battle event at the start pauses them too.
        StartRound();
        game.player.StartGame();
    }

    void Update()
    {
        if (!paused)
        {
            // The bar runs from 1 to 0 as the delay counts down: with eventTimer 8, after 2
            // seconds it shows 0.75. While paused the countdown stops, so Play resumes with the
            // time that was left.
            timerImage.fillAmount = (currentTimer -= Time.deltaTime) / eventTimer;
        }
        // Both counts add one for the player, who is not in the rival lists: with 49 rivals all
        // alive it reads "50/50 Left".
        leftText.text = (alive.Count+1) + "/" + (allPeople.Length+1) + " Left";
    }

    public void StartRound()
    {
        RoundSelector();
    }
    void RoundSelector()
    {
        // Rivals that the player killed since the last round are pruned first, so only living
        // rivals are drawn. With no rivals left the player wins outright.
        alive.RemoveAll(p => dead.Contains(p));
        if (alive.Count == 0)
        {
            game.Endbattle(true); return;
        }
        Debug.Log("Selecting Round Type");
        int personToSelect = UnityEngine.Random.Range(0, alive.Count);
        Person personRandomSelected = alive[personToSelect];
        // With an empty item pool and only one rival left, no further round is scheduled and the
        // rivals' rounds stop.
        if (game.items.Count == 0 && alive.Count < 2)
        {
            return;
        }

        // An empty pool forces a battle round; otherwise Random.Range(0, 2) returns 0 or 1, so
        // item and battle rounds are equally likely.
        int roundChoice = game.items.Count == 0 ? 1 : Random.Range(0, 2);
        if(roundChoice == 0)
        {
            ItemRound(personRandomSelected);
        }
        if (roundChoice == 1)
        {
            if (alive.Count > 1)
            {
                BattleRound(personRandomSelected);
            }
            else
            {
                // The single remaining rival is marked as the last one and no further round is
                // scheduled; BattleResult reads this flag to end the match when the player meets
                // them.
                personRandomSelected.lastPerson = true;
                return;
            }
        }

        // Rivals killed in this round are pruned once it has run.
        foreach (Person p in dead)
        {
            if (alive.Contains(p))
            {
                alive.Remove(p);
            }
        }
        // The float overload of Random.Range can return any value from 1 to 12 seconds.
        eventTimer = UnityEngine.Random.Range(1f, 12f);
        currentTimer = eventTimer;
        // The method is scheduled by name, and Pause, Endbattle and ResetGame cancel it by that
        // same name, so a rename must change all of them.
        Invoke("RoundSelector", eventTimer);
    }

    public void ItemRound(Person p)
    {
        int itemIndex = UnityEngine.Random.Range(0, game.items.Count);
        p.GiveItem(game.items[itemIndex]);
        game.items.Remove(game.items[itemIndex]);
        Debug.Log("Item Round");
    }

    public void BattleRound(Person p)
    {

        // Redraws by recursion until it gets a living rival other than p; this only ends because
        // RoundSelector calls it with at least two rivals in alive.
        Person enemy = alive[Random.Range(0, alive.Count)];
        if (dead.Contains(enemy) || enemy == p) { BattleRound(p); return; }
        DoBattle(p, enemy);
        Debug.Log("Battle Round");
    }

    void Matchmaker()
    {
        foreach (GameObject g in spawnedResults)
        {
            Destroy(g);
        }
        List<Person> alivePeople = new List<Person>();
        alivePeople.AddRange(alive);
        // Pairs half the rivals, rounded down, each pair drawn without replacement: five rivals
        // give two battles and one sits out.
        for (int i = alivePeople.Count/2; i > 0; i--)
        {
            Person p1 = alivePeople[UnityEngine.Random.Range(0, alivePeople.Count)];
            alivePeople.Remove(p1);
            Person p2 = alivePeople[UnityEngine.Random.Range(0, alivePeople.Count)];
            alivePeople.Remove(p2);
            DoBattle(p1, p2);
        }
    }

    void DoBattle(Person attacker, Person defender)
    {
        // Higher strength than defence kills the defender, lower kills the attacker, and a tie
        // kills nobody: strength 40 against defence 55 kills the attacker.
        if(attacker.GetStrength() > defender.GetDefence())
        {
            KillPlayer(defender, attacker, false);
            return;
        }
        if (attacker.GetStrength() != defender.GetDefence())
        {
            KillPlayer(attacker, defender, false);
        }
    }

    /// <summary>
    /// Both branches add p to dead and pass killedBy's name to p; isPlayer only chooses who gets
    /// the kill, the rival killedBy or the player.
    /// </summary>
    public void KillPlayer(Person p, Person killedBy, bool isPlayer)
    {
        if (!isPlayer)
        {
            dead.Add(p);
            p.Kill(killedBy.firstName + " " + killedBy.lastName);
            killedBy.AddKill(p);
        }
        else
        {

            dead.Add(p);
            p.Kill(killedBy.firstName + " " + killedBy.lastName);
            game.player.AddKill(p);
        }
    }

    public void Pause()
    {
        paused = true;
        CancelInvoke("RoundSelector");
    }

    public int GetPosition()
    {
        // The placing counts every living rival plus the player, so with three rivals alive the
        // player is fourth.
        return alive.Count+1;
    }

    public void Play()
    {
        paused = false;
        Invoke("RoundSelector", currentTimer);
    }
}
