/*
 * Hides the help object at start, removes itself outside hand mode, and lets UI events show or
 * hide that help.
 */
using UnityEngine;

public class HMHelper : MonoBehaviour
{
    public GameObject m_help;

	void Start ()
    {
        m_help.SetActive(false);

        if (GameMode.IsHandMode() == false)
            Destroy(gameObject);	
	}
	
    public void ShowHelp()
    {
        m_help.SetActive(true);
    }
    public void HideHelp()
    {
        m_help.SetActive(false);
    }
}
