using UnityEngine.UI;
using UnityEngine;

public class LogOutput : MonoBehaviour
{
    /// <summary>
    /// Static so any code can append before a display exists. LogAdd adds no separator between
    /// entries.
    /// </summary>
    static public string log = string.Empty;
    UnityEngine.UI.Text m_text;

    static public void LogAdd(string str)
    {
        log += str;
    }

    // Use this for initialization
    void Start ()
    {
        // Throws if there is no child named "Text".
        m_text = transform.Find("Text").GetComponent<Text>();	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_text != null)
            m_text.text = log;
	}
}
