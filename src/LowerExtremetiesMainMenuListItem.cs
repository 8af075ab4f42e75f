using UnityEngine;

/// <summary>
/// Empty MonoBehaviour that exists only as a component for main menu list items.
/// </summary>
public class LowerExtremetiesMainMenuListItem : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
