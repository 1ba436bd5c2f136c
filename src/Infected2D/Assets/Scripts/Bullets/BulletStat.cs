/*
 * Holds a projectile's type, name, damage and impulse for other scripts to read, and a
 * teleport-ignore flag that clears itself a short time after being set. The flag starts set, so a
 * new bullet ignores teleports for its first 0.3 s.
 */
using UnityEngine;

public class BulletStat : MonoBehaviour {

    /// <summary>
    /// BOLT and ROCKET share the value 15, so a comparison against either one matches both.
    /// </summary>
    public enum BulletType
    {
        NONE = -1,
		POISON = 31,
        BOLT = 15,
        ROCKET = 15,
        SURICKEN = 24,
        GRANATOMET = 30,
        TELEPORT = 8,
		BALLISTA = 41
    }

    public BulletType m_type = BulletType.NONE;
    public string m_name = "default";
    public bool m_isActive = true;
    public int m_damage;
    public float m_impulse;

    bool m_ignoreTeleport = true;
    bool m_needResetTeleport = true;
    float m_currDelay;
    float m_maxDelay = 0.3f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (m_needResetTeleport)
        {
            m_currDelay += Time.deltaTime;
            if(m_currDelay > m_maxDelay)
            {
                m_needResetTeleport = false;
                m_ignoreTeleport = false;
            }
        }
	}

    /// <summary>
    /// Setting true restarts the 0.3 s countdown; setting false clears the flag at once but leaves
    /// any running countdown, which later only writes false again.
    /// </summary>
    public void SetIgnoreTeleport(bool flag)
    {
        m_ignoreTeleport = flag;
        if (m_ignoreTeleport)
        {
            m_needResetTeleport = true;
            m_currDelay = 0;
        }
    }

    public bool GetIgnoreTeleport()
    {
        return m_ignoreTeleport;
    }
}
