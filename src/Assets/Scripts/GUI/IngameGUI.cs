/*
 * Picks the stop button for the mode, dungeon or normal, and shows only that one. It then forwards
 * blink, shown and effect toggles to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameGUI : MonoBehaviour
{
    Animator m_stopButtonAnim = null;

    /// <summary>
    /// Init must run before the other methods, which all use the animator it caches.
    /// </summary>
    public void Init()
    {
        transform.Find("b_StopGame_dungeon").gameObject.SetActive(false);
        transform.Find("b_StopGame").gameObject.SetActive(false);

        if (GameMode.IsDungeonMode())
        {
            m_stopButtonAnim = transform.Find("b_StopGame_dungeon").GetComponent<Animator>();
        }
        else
        {
            m_stopButtonAnim = transform.Find("b_StopGame").GetComponent<Animator>();
        }

        m_stopButtonAnim.gameObject.SetActive(true);
    }

    public void StartButtonBlink()
    {
        m_stopButtonAnim.SetBool("blink", true);
    }
    public void StopButtonBlink()
    {
        m_stopButtonAnim.SetBool("blink", false);
    }
    public void ShowStopButton()
    {
        m_stopButtonAnim.SetBool("shown", true);
    }

    public void SetStopGameButtonFXVisibility(bool flag)
    {
        m_stopButtonAnim.GetComponent<StartGameButton>().SetFXVisibility(flag);
    }
}
