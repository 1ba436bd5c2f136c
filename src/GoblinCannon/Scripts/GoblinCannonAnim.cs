/*
 * Sits on the animated cannon and receives its animation events. It forwards goblin spawning to
 * whichever parent cannon component is found, either or both, and stops play through Game.
 */
using UnityEngine;

public class GoblinCannonAnim : MonoBehaviour
{
    private GoblinCannon    m_cannon;
    private HM_Goblin       m_hmCannon;
    
    private void Start()
    {
        m_cannon = GetComponentInParent<GoblinCannon>();
        m_hmCannon = GetComponentInParent<HM_Goblin>();
    }

    public void CreateGoblin()
    {
        if(m_cannon != null)
            m_cannon.CreateGoblin();

        if(m_hmCannon != null)
            m_hmCannon.CreateGoblin();
    }

    public void Stop()
    {
        Game.instance.StopPlay();
    }
}
