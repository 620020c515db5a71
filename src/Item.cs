/*
 * Represents one item, with a name, type, icon and four stat boosts, and can show itself on a UI
 * card. Generated items are copied into prefab instances that display them. Selection cards also
 * show the boost summary, and a click forwards the card to ItemSelector.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    public string weaponName;
    public string itemType;
    public Sprite weaponIcon;
    public int strBoost;
    public int agiBoost;
    public int defBoost;
    public int smtBoost;
    public GameHandler game;
    public int id;

    public Text nameText;
    public Image itemImage;
    public GameObject takenImage;

    public Text statBonusText;

    void Start()
    {
        nameText.text = weaponName;
        itemImage.sprite = weaponIcon;
    }

    public void UpdateUI()
    {
        nameText.text = weaponName;
        itemImage.sprite = weaponIcon;
    }

    public void SetSelectionUI()
    {
        statBonusText.text = bonusString();
        nameText.text = weaponName;
        itemImage.sprite = weaponIcon;
    }

    public void SetTaken()
    {
        takenImage.SetActive(true);
    }

    /// <summary>
    /// Lists only positive boosts in the order Str, Def, Agi, Smt with no separator: strength 5 and
    /// agility 3 give "+5 Str+3 Agi", and no boosts give an empty string.
    /// </summary>
    public string bonusString()
    {
        string boostString = "";
        if (strBoost > 0)
        {
            boostString += ("+" + strBoost + " Str");
        }
        if (defBoost > 0)
        {
            boostString += ("+" + defBoost + " Def");
        }
        if (agiBoost > 0)
        {
            boostString += ("+" + agiBoost + " Agi");
        }
        if (smtBoost > 0)
        {
            boostString += ("+" + smtBoost + " Smt");
        }
        return boostString;
    }

    public void SelectItem()
    {
        // Passes this card, which is a copy; the selector finds the pool item by its id.
        game.ItemSelector.SelectItem(this);       
    }
}
