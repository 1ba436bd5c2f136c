using UnityEngine;

public class WorkshopTerms : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Opens the Steam Workshop legal agreement page in the default browser.
    /// </summary>
    public void OnClick()
    {
        Application.OpenURL("http://steamcommunity.com/sharedfiles/workshoplegalagreement");
    }
}
