/*
 * Fills the character detail panel for one Person. DisplayCharacter destroys the item views
 * spawned on its previous call, writes name, age, gender, kills and effective stats, sets the stat
 * bars, builds a bio from the traits, spawns one item view per weapon through the game's item
 * generator and opens the panel last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PersonPreviewer : MonoBehaviour
{
    public GameHandler game;
    public GameObject previewPanel;
    public Text nameText;
    public Text ageText;
    public Text genderText;
    public Text bioText;
    public Text killsText;
    public Text strengthText;
    public Text agilityText;
    public Text defenceText;
    public Text smartsText;

    public Text bonusStrText;
    public Text bonusAgiText;
    public Text bonusDefText;
    public Text bonusSmtText;
    
    public Image strengthImage;
    public Image agilityImage;
    public Image defenceImage;
    public Image smartsImage;
    public Image headshotImage;
    public Transform itemPanel;
    public GameObject itemPrefab;

    public Person visiblePerson;

    public List<GameObject> spawnedObjects;

    public void DisplayCharacter(Person p)
    {
        foreach (GameObject i in spawnedObjects)
        {
            Destroy(i);
        }
        
        visiblePerson = p;
        nameText.text = visiblePerson.firstName + " " + visiblePerson.lastName;
        ageText.text = "Age: " + visiblePerson.age;
        headshotImage.sprite = visiblePerson.headshot;
        
        genderText.text = visiblePerson.gender.ToString();
        
        // Shown values are base plus bonus, the same sums Person's Get methods return, while the
        // bonus labels show the bonus alone as "(+N)".
        strengthText.text = (visiblePerson.strength + visiblePerson.bonusStrength).ToString();
        agilityText.text = (visiblePerson.agility + visiblePerson.bonusAgility).ToString();
        defenceText.text = (visiblePerson.defence + visiblePerson.bonusDefence).ToString();
        smartsText.text = (visiblePerson.smarts + visiblePerson.bonusSmarts).ToString();

        bonusStrText.text = "(+" + visiblePerson.bonusStrength + ")";
        bonusAgiText.text = "(+" + visiblePerson.bonusAgility + ")";
        bonusDefText.text = "(+" + visiblePerson.bonusDefence + ")";
        bonusSmtText.text = "(+" + visiblePerson.bonusSmarts + ")";

        killsText.text = "Kills: " + visiblePerson.kills.ToString();
        
        // Bars treat 99 as full: strength 49 with a bonus of 10 gives 59 / 99, about 0.6. The
        // float cast avoids integer division, which would give 0 for any total under 99.
        strengthImage.fillAmount = ((float) visiblePerson.strength + visiblePerson.bonusStrength) / 99;
        agilityImage.fillAmount = ((float) visiblePerson.agility + visiblePerson.bonusAgility) / 99;
        defenceImage.fillAmount = ((float) visiblePerson.defence + visiblePerson.bonusDefence) / 99;
        smartsImage.fillAmount = ((float) visiblePerson.smarts + visiblePerson.bonusSmarts) / 99;

        bioText.text = GenerateBio();

        foreach (Item i in visiblePerson.weapons)
        {
            GameObject newItem = Instantiate(itemPrefab, itemPanel);
            spawnedObjects.Add(newItem);
            Item itemScript = newItem.GetComponent<Item>();
            // Each view is a new object filled from the person's item with TransferItemInfo and is
            // tracked in spawnedObjects so the next call can destroy it.
            game.itemGenerator.TransferItemInfo(itemScript, i, false);
        }
        
        previewPanel.SetActive(true);
    }

    /// <summary>
    /// Joins traits with ", ", so Brave and Quick give "Brave, Quick"; an empty list gives the
    /// fixed placeholder text instead.
    /// </summary>
    string GenerateBio()
    {
        string bio = "";

        if (visiblePerson.traits.Count > 0)
        {
            foreach (string s in visiblePerson.traits)
            {

                if (bio == "")
                {
                    bio += s;
                }
                else
                {
                    bio += ", " + s;
                }
            }
            
        }
        else
        {
            bio = "This person has no bio...";
        }

        return bio;
    }
    
    
    
}
