/*
 * Holds one contestant's identity, base stats, item bonuses, kills and UI references. Item boosts
 * go only into the bonus fields, and the Get methods add them to the base stats. AddKill passes
 * the victim's items through GiveItem, and GiveItem, AddKill and Kill all log to game.events, so
 * game must be set before any of them run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Person : MonoBehaviour
{
    public string firstName;
    public string lastName;
    public string nickName;
    public int age;
    public int personID;
    public float height;
    public Sprite headshot;
    public Gender gender;
    public enum Gender { Male, Female, NonBinary }

    public int strength = 10;
    public int agility = 10;
    public int defence = 10;
    public int smarts = 10;

    public int bonusStrength;
    public int bonusAgility;
    public int bonusDefence;
    public int bonusSmarts;

    public int kills;

    public List<string> traits;
    public List<string> weaknesses;
    public List<Item> weapons;

    public Image personIcon;
    public Text nameText;
    public Text ageText;
    public GameObject tooltipPrefab;
    public GameObject myToolTip;
    public GameObject deathCross;

    public GameHandler game;
    public bool lastPerson;
    
    
    public void SetUI()
    {
        nameText.text = firstName + " " + lastName;
        ageText.text = "Age: " + age.ToString();
        personIcon.sprite = headshot;
    }
    
    /// <summary>
    /// Same as SetUI but leaves ageText untouched.
    /// </summary>
    public void SetLightUI()
    {
        nameText.text = firstName + " " + lastName;
        personIcon.sprite = headshot;
    }

    public void ShowInfo()
    {
        game.DisplayPerson(personID);
    }

    /// <summary>
    /// Bonuses accumulate with each item: an item with strBoost 5 given to a person whose
    /// bonusStrength is 3 leaves it at 8. SetTaken is then called on the item itself.
    /// </summary>
    public void GiveItem(Item item)
    {
        weapons.Add(item);
        bonusStrength += item.strBoost;
        bonusAgility += item.agiBoost;
        bonusDefence += item.defBoost;
        bonusSmarts += item.smtBoost;
        item.SetTaken();
        game.events.AddEvent(firstName + " " + lastName + " picked up a - '" + item.weaponName + "'", true);

    }

    public void AddKill(Person p)
    {
        kills++;
        
        // Each of the victim's items goes through GiveItem, so its boosts add to this person's
        // bonuses and every pickup is logged before the kill event.
        foreach (Item i in p.weapons)
        {
            GiveItem(i);
        }
        
        game.events.AddEvent(firstName + " " + lastName + " managed to kill " + p.firstName + " " + p.lastName, true);
    }

    public void Kill(string killedBy)
    {
        deathCross.gameObject.SetActive(true);
        game.events.AddEvent(firstName + " " + lastName + " was killed by " + killedBy, true);

    }

    /// <summary>
    /// Strength 10 with bonusStrength 5 gives 15.
    /// </summary>
    public int GetStrength()
    {
        return strength + bonusStrength;
    }

    public int GetAgility()
    {
        return agility + bonusAgility;
    }
    
    public int GetDefence()
    {
        return defence + bonusDefence;
    }
    
    public int GetSmarts()
    {
        return smarts + bonusSmarts;
    }
}
