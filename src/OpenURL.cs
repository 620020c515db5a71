/*
 * Opens the given URL through Application.OpenURL, so a UI event can pass the address in.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    public void Open(string url)
    {
        Application.OpenURL(url);
    }
}
