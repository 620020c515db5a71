using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour yet; both methods are empty.
/// </summary>
public class TextUpdater : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
