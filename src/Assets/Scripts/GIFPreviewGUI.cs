using UnityEngine;

// the replay of the round for the GIF: frames are added while addFrames is on (during a round), cleared for a new dummy
public class GIFPreviewGUI : MonoBehaviour
{
    public bool addFrames;

    [SerializeField]
    private GIFCamera m_gifCamera;

    public void ClearReplay()
    {
        if (m_gifCamera == null)
        {
            return;
        }

        for (int i = 0; i < m_gifCamera.m_replay.Count; i++)
        {
            Destroy(m_gifCamera.m_replay[i]);
        }
        m_gifCamera.m_replay.Clear();
    }
}
