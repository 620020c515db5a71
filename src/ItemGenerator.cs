/*
 * Builds the match's item pool. GenerateItem picks one of five types at random into the shared
 * type field, which then steers itemIcon, CreateName and StatBoost, so those only give matching
 * results right after the type is set. Each generated item is copied into an instantiated prefab
 * by TransferItemInfo, and the prefab's Item component is what enters generatedItems.
 * GenerateItems then hands that same list to the game as game.items.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGenerator : MonoBehaviour
{
    public int numToMake;

    public enum ItemTypes
    {
        Melee,
        Ranged,
        Armour,
        Helmet,
        Boots
    }

    public ItemTypes type;

    public Sprite[] meleeIcons;
    public Sprite[] rangedIcons;
    public Sprite[] armourIcons;
    public Sprite[] helmetIcons;
    public Sprite[] bootsIcons;

    public string[] prefixes;
    public string[] meleeNames;
    public string[] rangedNames;
    public string[] armourNames;
    public string[] helmetNames;
    public string[] bootsNames;

    public List<Item> generatedItems;

    public Transform itemParent;
    public GameObject weaponPrefab;
    public GameHandler game;
    public List<GameObject> generatedObjects;

    // Start is called before the first frame update
    void Start()
    {
        // The GameHandler is taken from this same GameObject.
        game = GetComponent<GameHandler>();
    }

    public void GenerateItems(int numTo)
    {
        numToMake = game.numItems;
        // Ids are numToMake minus the countdown: with numItems 100 and numTo 100 they run 0 to 99,
        // and a different numTo shifts the range.
        for (int i = numTo; i > 0; i--)
        {
            Item generatedItem = GenerateItem();
            GameObject generatedObject = Instantiate(weaponPrefab, itemParent);
            generatedObjects.Add(generatedObject);
            generatedItem.id = numToMake - i;
            TransferItemInfo(generatedObject.GetComponent<Item>(), generatedItem, true);
        }
        // This assigns the list itself, so later removals from game.items also change
        // generatedItems.
        game.items = (generatedItems);
    }

    Item GenerateItem()
    {
        // This instance only carries data until TransferItemInfo copies it into the prefab.
        Item newItem = new Item();
        newItem.game = game;
        // The integer Random.Range excludes its upper bound, giving 0 to 4, one per type.
        int selection = Random.Range(0, 5);
        if (selection == 0) { type = ItemTypes.Melee; }
        if (selection == 1) { type = ItemTypes.Ranged; }
        if (selection == 2) { type = ItemTypes.Armour; }
        if (selection == 3) { type = ItemTypes.Helmet; }
        if (selection == 4) { type = ItemTypes.Boots; }
        newItem.weaponIcon = itemIcon();
        newItem.weaponName = CreateName();
        StatBoost(newItem);
        newItem.itemType = type.ToString();
        return newItem;
    }

    public Sprite itemIcon()
    {
        Sprite itemIcon = null;
        if (type == ItemTypes.Melee)
        {
            itemIcon = meleeIcons[Random.Range(0, meleeIcons.Length)];
        }
        if (type == ItemTypes.Ranged)
        {
            itemIcon = (rangedIcons[Random.Range(0, rangedIcons.Length)]);
        }
        if (type == ItemTypes.Armour)
        {
            itemIcon = (armourIcons[Random.Range(0, armourIcons.Length)]);
        }
        if (type == ItemTypes.Helmet)
        {
            itemIcon = helmetIcons[Random.Range(0, helmetIcons.Length)];
        }
        if (type == ItemTypes.Boots)
        {
            itemIcon = bootsIcons[Random.Range(0, bootsIcons.Length)];
        }
        return itemIcon;
    }

    public string CreateName()
    {
        string weaponName = "";
        // About half of the names get a random prefix and a space.
        if (Random.Range(0, 2) == 1)
        {
            weaponName += prefixes[Random.Range(0, prefixes.Length)] + " ";
        }
        if (type == ItemTypes.Melee)
        {
            weaponName += meleeNames[Random.Range(0, meleeNames.Length)];
        }
        if (type == ItemTypes.Ranged)
        {
            weaponName += (rangedNames[Random.Range(0, rangedNames.Length)]);
        }
        if (type == ItemTypes.Armour)
        {
            weaponName += (armourNames[Random.Range(0, armourNames.Length)]);
        }
        if (type == ItemTypes.Helmet)
        {
            weaponName += (helmetNames[Random.Range(0, helmetNames.Length)]);
        }
        if (type == ItemTypes.Boots)
        {
            weaponName += (bootsNames[Random.Range(0, bootsNames.Length)]);
        }
        return weaponName;
    }

    /// <summary>
    /// Integer ranges exclude the upper bound: melee strength 2–11, ranged strength 1–7 and agility
    /// 2–5, armour defence 2–9, helmet defence 1–6, boots agility 2–9 and defence 0–3. smtBoost is
    /// never set here.
    /// </summary>
    public void StatBoost(Item i)
    {
        if (type == ItemTypes.Melee)
        {
            i.strBoost = Random.Range(2, 12);
        }
        if (type == ItemTypes.Ranged)
        {
            i.strBoost = Random.Range(1, 8);
            i.agiBoost = Random.Range(2, 6);
        }
        if (type == ItemTypes.Armour)
        {
            i.defBoost = Random.Range(2, 10);
        }
        if (type == ItemTypes.Helmet)
        {
            i.defBoost = Random.Range(1, 7);
        }
        if (type == ItemTypes.Boots)
        {
            i.agiBoost = Random.Range(2, 10);
            i.defBoost = Random.Range(0, 4);
        }
        ExtraBoost();
    }

    void ExtraBoost()
    {
        int cha = Random.Range(0, 10);
    }

    /// <summary>
    /// Copies the data fields but not the UI references. generator true adds the target to
    /// generatedItems, while ItemSelector passes false so its display cards stay out of the pool.
    /// </summary>
    public void TransferItemInfo(Item newItem, Item oldItem, bool generator)
    {
        newItem.id = oldItem.id;
        newItem.game = oldItem.game;
        newItem.weaponName = oldItem.weaponName;
        newItem.weaponIcon = oldItem.weaponIcon;
        newItem.agiBoost = oldItem.agiBoost;
        newItem.defBoost = oldItem.defBoost;
        newItem.strBoost = oldItem.strBoost;
        newItem.smtBoost = oldItem.smtBoost;
        newItem.itemType = oldItem.itemType;
        if (generator)
        {
            generatedItems.Add(newItem.gameObject.GetComponent<Item>());
        }
    }
}
