/*
 * Runs the player's side of a match. It copies the saved character from the static PlayerStats
 * fields and shows each stat with its item bonus. Every ten seconds it tries either an item pick
 * or a battle against a random living opponent. DoEvent reschedules itself with Invoke, and for a
 * battle it pauses game.battle until an attack, defend or run choice leads on to FinishEvent,
 * which restores the idle panel and resumes play. Each choice compares the player's stat total
 * with the opponent's and passes the outcome to battleResult, and AddKill hands over the victim's
 * items through GiveItem. DamagePlayer lowers curHp, and reaching zero ends the battle as a loss.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHandler : MonoBehaviour
{
    public string playerFirstName;
    public string playerLastName;
    public string playerNickname;
    public Sprite playerIcon;
    public string gender;
    public int strength;
    public int agility;
    public int defence;
    public int smarts;
    public int bonusStrength;
    public int bonusAgility;
    public int bonusDefence;
    public int bonusSmarts;
    public int xp;
    public int maxXp;
    public int level;
    public int curHp;
    public int maxHp;
    public int kills;
    public int battles;
    public List<Item> items;
    public int age;
    public bool playing;

    public Text strengthText, agilityText, defenceText, smartsText, bonusStrText, bonusAgiText, bonusDefText,
       bonusSmtText, xPText, nameText;

    public Image strengthImage, agilityImage, defenceImage, smartsImage, xpImage, avatarImage;

    public enum BattleEvent
    {
        Attack,
        Defend,
        Item,
        Special
    }

    public GameHandler game;
    public Image eventTimerImage;
    public Image healthBar;
    public Text healthText;
    public Text levelText, winsText, playedText, ageText, genderText;
    /// <summary>
    /// Starts at 15, but DoEvent sets it to 10 for every event it raises; currentTimer counts down
    /// from it to drive the timer bar.
    /// </summary>
    public float eventTimer = 15f;
    public float currentTimer = 15f;
    public BattleEvent eventType;
    public ItemSelector itemSelector;
    public GameObject itemSelectionPanel;
    public GameObject doBattlePanel;
    public GameObject idlePanel;
    public Image battlePanelStr;
    public Image battlePanelAgi;
    public Image battlePanelDef;
    public Text battlePanelStrText;
    public Text battlePanelAgiText;
    public Text battlePanelDefText;
    public BattleResult battleResult;
    public GameObject gay;

    /// <summary>
    /// The UI refreshes only while playing is set, so the event timer bar also counts down only
    /// during play.
    /// </summary>
    void Update()
    {
        if (playing)///do ui update
        {
            UpdateUI();
        }
    }

    public void UpdateInfo()
    {
        // Copies the saved base stats, avatar and XP and restarts the kill count for a new match;
        // curHp and maxHp keep whatever they already hold, and SetCoreUI divides by maxHp.
        smarts = PlayerStats.smarts;
        strength = PlayerStats.strength;
        defence = PlayerStats.defence;
        agility = PlayerStats.agility;
        playerIcon = PlayerStats.avatar;
        xp = PlayerStats.curXp;
        maxXp = PlayerStats.nextXp;
        kills = 0;
        SetCoreUI();
    }

    void SetCoreUI()
    {
        // Example: xp 25 with maxXp 40 fills the bar to 0.625.
        xpImage.fillAmount = (float)xp / maxXp;
        xPText.text = xp + "/" + maxXp + "xp";
        nameText.text = playerFirstName + " " + playerLastName + "(" + playerNickname + ")";
        avatarImage.sprite = PlayerStats.avatar;
        levelText.text = "LV: " + PlayerStats.level;
        winsText.text = "Wins: " + PlayerStats.wins;
        playedText.text = "Played: " + PlayerStats.matchesPlayed;
        ageText.text = "Age: " + PlayerStats.age;
        genderText.text = "Gender: " + PlayerStats.gender;
        healthBar.fillAmount = (float)curHp / maxHp;
        healthText.text = "HP: " + curHp + "/" + maxHp;
    }

    void UpdateUI()
    {
        // Each shown total adds the item bonus to the base stat; the bars are scaled against 99,
        // so a total of 50 fills about 0.505 of a bar.
        strengthText.text = (strength + bonusStrength).ToString();
        agilityText.text = (agility + bonusAgility).ToString();
        defenceText.text = (defence + bonusDefence).ToString();
        smartsText.text = (smarts + bonusSmarts).ToString();
        bonusStrText.text = "(+" + bonusStrength.ToString() + ")";
        bonusAgiText.text = "(+" + bonusAgility.ToString() + ")";
        bonusDefText.text = "(+" + bonusDefence.ToString() + ")";
        bonusSmtText.text = "(+" + bonusSmarts.ToString() + ")";
        strengthImage.fillAmount = (float)(strength + bonusStrength) / 99;
        agilityImage.fillAmount = (float)(agility + bonusAgility) / 99;
        defenceImage.fillAmount = (float)(defence + bonusDefence) / 99;
        smartsImage.fillAmount = (float)(smarts + bonusSmarts) / 99;

        // The decrement sits inside the expression, so each frame both shortens currentTimer and
        // redraws the bar; Unity clamps fillAmount to 0..1, so the bar stays empty once the timer
        // passes zero.
        eventTimerImage.fillAmount = (currentTimer -= Time.deltaTime) / eventTimer;
    }

    public void StartGame()
    {
        eventType = BattleEvent.Item;
        DoEvent();
    }

    public void DoEvent()
    {
        // A battle left unanswered stays open, and the rounds paused, until the player answers it:
        // no new event replaces it, and the next one is only put off.
        if (doBattlePanel.activeSelf)
        {
            Invoke("DoEvent", eventTimer);
            return;
        }
        // The integer Random.Range excludes its upper bound, so randType is 0 or 1 with equal
        // chance and Special is never picked here.
        int randType = UnityEngine.Random.Range(0, 2);

        if (randType == 0)///item
        {
            eventType = BattleEvent.Item;
        }
        if (randType == 1)///attack.
        {
            eventType = BattleEvent.Attack;
        }

        if (eventType == BattleEvent.Item)
        {
            DoItemEvent();
        }
        else if (eventType == BattleEvent.Attack)
        {
            DoBattleEvent();
        }

        // Resetting currentTimer restarts the timer bar at full; Invoke finds the method by its
        // name, so renaming DoEvent would stop the cycle.
        eventTimer = 10;
        currentTimer = eventTimer;
        Invoke("DoEvent", eventTimer);
    }

    void DoItemEvent()
    {
        // Needs at least three entries in game.items; with fewer the event does nothing and the
        // current panels stay as they are.
        if (game.items.Count > 2)
        {
            itemSelectionPanel.SetActive(true);
            idlePanel.SetActive(false);
            itemSelector.DisplayItems();
            doBattlePanel.SetActive(false);
        }
        else
        {
            return;
        }
    }

    void DoBattleEvent()
    {
        // The battle stays paused until FinishEvent calls Play.
        game.battle.Pause();
        itemSelectionPanel.SetActive(false);
        idlePanel.SetActive(false);
        doBattlePanel.SetActive(true);
        // Counts every battle offered, including ones the player later runs from.
        battles += 1;
        SetBattleUI();
    }

    public void GiveItem(Item item)
    {
        items.Add(item);
        // Boosts stack on earlier bonuses: picking up two items with strBoost 3 and 4 gives
        // bonusStrength 7.
        bonusStrength += item.strBoost;
        bonusAgility += item.agiBoost;
        bonusDefence += item.defBoost;
        bonusSmarts += item.smtBoost;
        game.events.AddEvent("YOU picked up a - '" + item.weaponName + "'");
    }

    void DoSpecialEvent()
    {

    }

    public void FinishEvent()
    {
        // Closes whichever event panel is open and resumes the battle; a successful run and
        // AddKill also end here.
        itemSelectionPanel.SetActive(false);
        doBattlePanel.SetActive(false);
        idlePanel.SetActive(true);
        game.battle.Play();
    }

    #region battle

    /// <summary>
    /// Each choice picks a fresh random opponent. A strength total above its defence kills it
    /// outright; otherwise the shortfall is passed on as damage, so defence 30 against strength 25
    /// gives 5, and a tie gives 0.
    /// </summary>
    public void ChooseAttack()
    {
        ///get the person to damage.
        Person target = Target();

        // The opponent's defence counts its item bonus, here and in the damage below.
        if (strength + (bonusStrength) > target.GetDefence())
        {

            ///kill him.
            game.battle.KillPlayer(target, PlayerPerson(), true);
            // The second argument marks success; the kill itself was already done by KillPlayer,
            // credited to the Person built by PlayerPerson.
            battleResult.ShowResult(target, true);
            return;
        }

        int damage = target.GetDefence() - (strength + bonusStrength);
        Debug.Log("Damage = " + target.GetDefence() + " - (" + (strength + bonusStrength) + ") = " + damage);
        battleResult.ShowResult(target, false,damage);
    }

    /// <summary>
    /// Compares the defence total with the opponent's strength. Success passes 0 damage, and
    /// strength 40 against defence 32 gives 8; the extra argument 1 sets this call apart from the
    /// attack calls, which leave it out.
    /// </summary>
    public void ChooseDefend()
    {
        Person target = Target();

        if (defence + (bonusDefence) > target.GetStrength())
        {
            battleResult.ShowResult(target, true,0,1);
            return;
        }

        int damage = target.GetStrength() - (defence + bonusDefence);
        Debug.Log("damage = " + damage);
        battleResult.ShowResult(target, false,damage,1);
    }

    public void ChooseRun()
    {
        Person target = Target();
        // A successful escape adds an event line and ends the event, but shows no battle result.
        if (agility + (bonusAgility) > target.GetAgility())
        {
            game.events.AddEvent("YOU managed to escape succesfully!");
            FinishEvent();
            return;
        }

        // Uses the opponent's strength field, not GetStrength, against the agility total: strength
        // 20 against agility 12 gives 8, and the result can be zero or negative.
        int damage = target.strength - (agility + bonusAgility);
        battleResult.ShowResult(target, false, damage, 2);
    }

    /// <summary>
    /// Every weapon the dead person carried goes through GiveItem, so its boosts are added and a
    /// pick-up line is logged before the kill line.
    /// </summary>
    public void AddKill(Person p)
    {
        kills += 1;
        foreach (Item w in p.weapons)
        {
            GiveItem(w);
        }
        game.events.AddEvent("You managed to kill " + p.firstName + " " + p.lastName);
        FinishEvent();
    }

    public void KillPlayer()
    {
        ///end battle - player dead.
        game.Endbattle(false);

    }

    public Person Target()
    {
        // Random.Range excludes its maximum, so any index of alive can come up; alive must hold at
        // least one person or the indexing throws.
        int i = Random.Range(0, game.battle.alive.Count);
        return game.battle.alive[i];

    }

    public Person PlayerPerson()
    {
        // Builds a new Person holding only the player's names on every call, for use as the killer
        // in KillPlayer.
        return new Person
        {
            firstName = playerFirstName,
            lastName = playerLastName
        };
    }

    public void DamagePlayer(int d)
    {
        // Zero or negative damage is ignored, so no event is logged and HP never rises here.
        if (d > 0)
        {
            curHp -= d;
            game.events.AddEvent("YOU Took " + d + " damage!");
            healthBar.fillAmount = (float)curHp / maxHp;
            healthText.text = "HP: " + curHp + "/" + maxHp;
            // Zero or below ends the battle as a loss through game.Endbattle(false).
            if (curHp <= 0)
            {
                ///player is dead.
                KillPlayer();
            }
        }
    }

    void SetBattleUI()
    {
        // These bars scale against 100 while UpdateUI uses 99, so the same total fills them
        // slightly differently.
        battlePanelStr.fillAmount = (float)(strength + bonusStrength) / 100;
        battlePanelAgi.fillAmount = (float)(agility + bonusAgility) / 100;
        battlePanelDef.fillAmount = (float)(defence + bonusDefence) / 100;
        battlePanelStrText.text = (strength + bonusStrength).ToString();
        battlePanelDefText.text = (defence + bonusDefence).ToString();
        battlePanelAgiText.text = (agility + bonusAgility).ToString();

    }
    #endregion
}
