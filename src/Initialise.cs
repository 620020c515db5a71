/*
 * Shows the start panel for five seconds after Start, then swaps it for the next panel through a
 * name-based Invoke.
 */
using UnityEngine;

public class Initialise : MonoBehaviour
{
    public GameObject startPanel;
    public GameObject nextPanel;
    private string appKey;
    private void Start()
    {
        Invoke("LoadGame", 5);
    }

    void LoadGame()
    {
        startPanel.SetActive(false);
        nextPanel.SetActive(true);
    }
}
