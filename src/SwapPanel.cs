using UnityEngine;

/// <summary>
/// Hides curPanel and shows newPanel, in that order.
/// </summary>
public class SwapPanel : MonoBehaviour
{
    ///use this class to swap between panels
    public GameObject curPanel;
    public GameObject newPanel;

    public void SwapPanels()
    {
        curPanel.SetActive(false);
        newPanel.SetActive(true);
    }
}
