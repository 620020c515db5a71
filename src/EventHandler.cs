/*
 * Posts text messages into either the global feed or the player's feed. Each message is a new
 * prefab instance placed at the top, with the layout rebuilt at once so it is sized on the same
 * frame. Every posted object is tracked in eventObjects, so ClearPanels can remove both feeds
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventHandler : MonoBehaviour
{
    public GameObject eventPrefab;
    public Transform playerBox;
    public Transform globalBox;
    public List<GameObject> eventObjects;

    public void AddEvent(string eventMessage, bool global = false)
    {
        if (global)
        {
            GameObject newEvent = Instantiate(eventPrefab, globalBox);
            newEvent.GetComponentInChildren<Text>().text = eventMessage;
            // As the first child it sits at the top of the layout, so the newest message comes
            // first.
            newEvent.transform.SetAsFirstSibling();
            LayoutRebuilder.ForceRebuildLayoutImmediate(globalBox.GetComponent<RectTransform>());
            eventObjects.Add(newEvent);
        }
        else
        {
            GameObject newEvent = Instantiate(eventPrefab, playerBox);
            newEvent.GetComponentInChildren<Text>().text = eventMessage;
            newEvent.transform.SetAsFirstSibling();
            LayoutRebuilder.ForceRebuildLayoutImmediate(playerBox.GetComponent<RectTransform>());
            eventObjects.Add(newEvent);
        }
    }

    public void ClearPanels()
    {
        foreach (GameObject e in eventObjects)
        {
            Destroy(e);
        }
        // The list is emptied after the objects are destroyed so it holds no references to
        // destroyed entries.
        eventObjects.Clear();
    }
}
