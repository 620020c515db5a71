/*
 * Holds an app key, a consent panel and an ad frequency as inspector fields; Awake does no work.
 */
using UnityEngine;

public class AppodealInit : MonoBehaviour
{
    public string appKey;
    public GameObject consentPanel;
    public float adFrequency;


    void Awake()
    {
    }
}
