using System.Collections.Generic;
using UnityEngine;

public class ItemSelector : MonoBehaviour
{
    public Item item1, item2, item3;
    public GameObject item1Obj, item2Obj, item3Obj;

    public GameHandler game;

    /// <summary>
    /// Three draws from the pool, which can land on the same item more than once.
    /// </summary>
    public void DisplayItems()
    {
        item1 = game.items[Random.Range(0, game.items.Count)];
        item2 = game.items[Random.Range(0, game.items.Count)];
        item3 = game.items[Random.Range(0, game.items.Count)];
        game.itemGenerator.TransferItemInfo(item1Obj.GetComponent<Item>(), item1, false);
        game.itemGenerator.TransferItemInfo(item2Obj.GetComponent<Item>(), item2, false);
        game.itemGenerator.TransferItemInfo(item3Obj.GetComponent<Item>(), item3, false);

        item1Obj.GetComponent<Item>().SetSelectionUI();
        item2Obj.GetComponent<Item>().SetSelectionUI();
        item3Obj.GetComponent<Item>().SetSelectionUI();
    }

    /// <summary>
    /// Removing from game.items also removes the item from the generator's list, since both are the
    /// same list. The clicked item is a display copy, so the pool's item is found by its id.
    /// </summary>
    public void SelectItem(Item i)
    {
        game.player.GiveItem(i);
        game.items.RemoveAll(item => item.id == i.id);
        game.player.FinishEvent();
    }
}
