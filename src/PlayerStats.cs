/*
 * Keeps the saved character in static fields, which PlayerHandler reads directly. LoadCharacter
 * fills them from PlayerPrefs, with defaults for a new character, and pushes them into the
 * PlayerHandler and the menu UI. Levelling up and spending a skill point both go through
 * SaveStats. It writes the numbers back and then calls LoadCharacter, so each save also reloads
 * the data, relocks the difficulty buttons, updates statistics through pFab and redraws the menu.
 * Update enables the four upgrade buttons only while skill points remain.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerStats : MonoBehaviour
{

    //data
    public static string firstName, lastname, nickName, gender;
    public static int age, level, curXp, nextXp;
    /// <summary>
    /// xpBoundaries[n] is the XP total that ends level n; LevelUp can index up to 100, so reaching
    /// the cap needs 101 entries.
    /// </summary>
    public int[] xpBoundaries;

    public static int totalKills, matchesPlayed, wins;

    public static int strength, agility, defence, smarts;

    public static int skillPoints;
    public static int avatarId;
    public static Sprite avatar;
    /// <summary>
    /// The saved avatarId indexes this array, so it must be a valid index; a missing key reads as
    /// 0.
    /// </summary>
    public Sprite[] avatars;

    public static bool loggedIn;
    ///references
    public PlayerHandler player;
    public Image avatarImg;
    public Image menuAvatarImg;
    public Text nameText, menuNameText, menuAgeText, menuGenderText;
    public Text menuKillsText, menuWinsText, menuXpText;
    public Text skillPointsText;
    public Image menuXpBar, menuAgilityBar, menuStrengthBar, menuDefenceBar, menuSmartsBar;
    public Text menuStrengthText, menuAgilityText, menuDefenceText, menuSmartsText;

    public static bool played;

    public Button upgrade1;
    public Button upgrade2;
    public Button upgrade3;
    public Button upgrade4;
    public Button difficulty2;
    public Button difficulty3;
    public PlayFabFunctions pFab;

    private void Update()
    {
        // Checked every frame, so the buttons follow skillPoints as soon as it changes.
        if (skillPoints <= 0)
        {
            upgrade1.interactable = false;
            upgrade2.interactable = false;
            upgrade3.interactable = false;
            upgrade4.interactable = false;
        }
        else
        {
            upgrade1.interactable = true;
            upgrade2.interactable = true;
            upgrade3.interactable = true;
            upgrade4.interactable = true;
        }
    }

    public void LoadCharacter()
    {
        // Names, age, gender and avatar are only read here; SaveStats never writes them.
        firstName = PlayerPrefs.GetString("firstName");
        lastname = PlayerPrefs.GetString("lastName");
        nickName = PlayerPrefs.GetString("nickName");
        age = PlayerPrefs.GetInt("age");
        gender = PlayerPrefs.GetString("gender");
        avatarId = PlayerPrefs.GetInt("avatar");
        // Missing keys give a new character: level 1, 0 of 10 XP and 10 in every stat.
        curXp = PlayerPrefs.GetInt("curXp", 0);
        nextXp = PlayerPrefs.GetInt("nextXp", 10);
        level = PlayerPrefs.GetInt("level", 1);
        strength = PlayerPrefs.GetInt("strength", 10);
        agility = PlayerPrefs.GetInt("agility", 10);
        defence = PlayerPrefs.GetInt("defence", 10);
        smarts = PlayerPrefs.GetInt("smarts", 10);
        wins = PlayerPrefs.GetInt("wins", 0);
        matchesPlayed = PlayerPrefs.GetInt("matchesPlayed", 0);
        totalKills = PlayerPrefs.GetInt("totalKills", 0);
        skillPoints = PlayerPrefs.GetInt("skillPoints", 0);
        // Only a stored 1 counts as played; a missing key or any other value gives false.
        if (PlayerPrefs.GetInt("played", 0) == 1)
        {
            played = true;
        }
        else
        {
            played = false;
        }

        // The static values are copied into the PlayerHandler so its match fields start from the
        // saved character.
        avatar = avatars[avatarId];
        player.playerFirstName = firstName;
        player.playerLastName = lastname;
        player.playerNickname = nickName;
        player.age = age;
        player.gender = gender;
        player.xp = curXp;
        player.maxXp = nextXp;
        menuXpBar.fillAmount = (float)curXp / nextXp;
        player.strength = strength;
        player.agility = agility;
        player.defence = defence;
        player.smarts = smarts;
        player.playerIcon = avatar;

        // These run on every load, and so after every save.
        SetDifficulty();
        pFab.UpdateStatistics();
        SetWelcomePanel();
        SetMenuUI();
    }

    void SetWelcomePanel()
    {
        avatarImg.sprite = avatar;
        nameText.text = nickName;
    }

    void SetMenuUI()
    {
        menuNameText.text = firstName + " " + lastname + "\n" + "(" + nickName + ")";
        menuAgeText.text = "Age: " + age;
        menuGenderText.text = gender;
        menuKillsText.text = "Kills: " + totalKills;
        menuWinsText.text = "Wins: " + wins;
        menuXpText.text = "XP: " + curXp + "/" + nextXp;
        avatarImg.sprite = avatar;
        menuAvatarImg.sprite = avatar;
        menuXpBar.fillAmount = (float)curXp / nextXp;
        // Bars scale against 99, so the default stat of 10 fills about 0.101.
        menuStrengthBar.fillAmount = (float)strength / 99;
        menuAgilityBar.fillAmount = (float)agility / 99;
        menuDefenceBar.fillAmount = (float)defence / 99;
        menuSmartsBar.fillAmount = (float)smarts / 99;
        menuStrengthText.text = strength.ToString();
        menuAgilityText.text = agility.ToString();
        menuDefenceText.text = defence.ToString();
        menuSmartsText.text = smarts.ToString();
        skillPointsText.text = skillPoints + "\n" + "Skill Points";

    }

    public void LevelUp()
    {
        // Recurses while XP still covers the next boundary, so one large gain can raise several
        // levels. With curXp 25 at level 1, xpBoundaries[2] = 20 and xpBoundaries[3] = 40, the
        // player reaches level 3 with 4 more skill points and nextXp 40; curXp itself is never
        // reduced.
        if (curXp >= nextXp && level < 100)
        {
            level = level + 1;
            skillPoints = skillPoints + 2;
            nextXp = xpBoundaries[level];
            LevelUp();
        }
        // Runs at each depth of the recursion, so a gain of several levels saves and reloads more
        // than once.
        SaveStats();
    }

    public void UpgradeStat(string stat)
    {
        // The point is spent before the name is checked, so a string matching none of the four
        // exact, case-sensitive names costs a point without raising any stat.
        skillPoints -= 1;

        if (stat == "strength")
        {
            strength += 1;
        }
        if (stat == "agility")
        {
            agility += 1;
        }
        if (stat == "defence")
        {
            defence += 1;
        }
        if (stat == "smarts")
        {
            smarts += 1;
        }
        SaveStats();
    }

    public void SaveStats()
    {
        PlayerPrefs.SetInt("strength", strength);
        PlayerPrefs.SetInt("agility", agility);
        PlayerPrefs.SetInt("defence", defence);
        PlayerPrefs.SetInt("smarts", smarts);
        PlayerPrefs.SetInt("curXp", curXp);
        PlayerPrefs.SetInt("nextXp", nextXp);
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("matchesPlayed", matchesPlayed);
        PlayerPrefs.SetInt("totalKills", totalKills);
        PlayerPrefs.SetInt("skillPoints", skillPoints);
        PlayerPrefs.SetInt("wins", wins);

        // Reloading right after writing refreshes the player, the menu, the difficulty buttons and
        // the pFab statistics from the values just saved.
        LoadCharacter();
    }

    void SetDifficulty()
    {
        // Level 15 unlocks difficulty2 and level 50 unlocks difficulty3; each button is relabelled
        // through the Text found in its children.
        if (level >= 15)
        {
            difficulty2.interactable = true;
            difficulty2.GetComponentInChildren<Text>().text = "Standard";
        }
        else
        {
            difficulty2.interactable = false;
            difficulty2.GetComponentInChildren<Text>().text = "Locked until Level 15";
        }
        if (level >= 50)
        {
            difficulty3.interactable = true;
            difficulty3.GetComponentInChildren<Text>().text = "HARD MODE";
        }
        else
        {
            difficulty3.interactable = false;
            difficulty3.GetComponentInChildren<Text>().text = "Locked until Level 50";
        }
    }
}
