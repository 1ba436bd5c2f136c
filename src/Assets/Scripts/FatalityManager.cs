using System.Collections.Generic;
using UnityEngine;

//creates the fatality (finisher) when the dummy is finished off and keeps it until the screen is cleared
public class FatalityManager : MonoBehaviour
{
    [System.Serializable]
    public class WeaponFatality
    {
        public int m_weaponType;
        public GameObject m_fatalityPref;
    }

    //fatality prefab of each weapon type
    [SerializeField]
    private List<WeaponFatality> m_weaponFatalities = new List<WeaponFatality>();

    //fatality prefab of each RagdollDamageChecker.DamageType (index = its value), made instead of the weapon's own
    //when every weapon of that damage type has hit the dummy in this round
    [SerializeField]
    private GameObject[] m_damageTypeFatalities = new GameObject[6];

    //weapon type of the "killdummy" cheat
    [SerializeField]
    private int m_attackWeaponType = 0;

    private GameObject m_currentFatality;

    //weapon type of the current weapon fatality, -1 when there is none
    private static int m_currentFatalityType = -1;

    public GameObject currentFatality
    {
        get { return m_currentFatality; }
    }

    public static int currentFatalityType
    {
        get { return m_currentFatalityType; }
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Create(int weaponType, RagdollPart part, GameObject weap)
    {
        GameObject pref = null;
        int fatalityType = -1;

        if (RagdollDamageChecker.IsCurrentDamageTypeRecorded())
        {
            pref = m_damageTypeFatalities[(int)RagdollDamageChecker.GetDamageType()];
        }

        if (pref == null)
        {
            pref = GetWeaponFatality(weaponType);
            fatalityType = weaponType;
        }

        if (pref == null)
        {
            return;
        }

        Game.state = Game.FATALITY_MODE;
        m_currentFatalityType = fatalityType;

        m_currentFatality = Instantiate(pref, transform);
        m_currentFatality.transform.position = part.transform.position;

        InitFatality(weaponType, weap);
    }

    private GameObject GetWeaponFatality(int weaponType)
    {
        for (int i = 0; i < m_weaponFatalities.Count; i++)
        {
            if (m_weaponFatalities[i].m_weaponType == weaponType)
            {
                return m_weaponFatalities[i].m_fatalityPref;
            }
        }
        return null;
    }

    //the fatalities that take over the weapon (or wall) that killed the dummy
    private void InitFatality(int weaponType, GameObject weap)
    {
        Springality springality = m_currentFatality.GetComponent<Springality>();
        if (springality != null)
        {
            springality.SetSpring(weap);
            springality.Init();
        }

        Dragonality dragonality = m_currentFatality.GetComponent<Dragonality>();
        if (dragonality != null)
        {
            dragonality.SetDragon(weaponType);
        }

        Goblinality goblinality = m_currentFatality.GetComponent<Goblinality>();
        if (goblinality != null)
        {
            goblinality.SetGoblin(weap.GetComponent<Goblin>());
        }

        MFishality fishality = m_currentFatality.GetComponent<MFishality>();
        if (fishality != null)
        {
            fishality.SetFish(weap);
        }

        Gravitality gravitality = m_currentFatality.GetComponent<Gravitality>();
        if (gravitality != null)
        {
            gravitality.SetWeapon(weap);
        }

        Plasmality plasmality = m_currentFatality.GetComponent<Plasmality>();
        if (plasmality != null)
        {
            plasmality.SetWeapon(weap);
        }

        Handality handality = m_currentFatality.GetComponent<Handality>();
        if (handality != null)
        {
            handality.SetWeapon(weap);
        }

        Pitchforkality pitchforkality = m_currentFatality.GetComponent<Pitchforkality>();
        if (pitchforkality != null)
        {
            pitchforkality.SetWeapon(weap);
        }

        MArbaletality arbaletality = m_currentFatality.GetComponent<MArbaletality>();
        if (arbaletality != null)
        {
            arbaletality.SetBolt(weap);
        }

        Wallality wallality = m_currentFatality.GetComponent<Wallality>();
        if (wallality != null)
        {
            wallality.Create(weap);
        }
    }

    public void DestroyCurrFatality()
    {
        if (m_currentFatality != null)
        {
            Destroy(m_currentFatality);
        }
        m_currentFatality = null;
        m_currentFatalityType = -1;
    }

    //"killdummy" cheat: finishes the dummy off during a round
    public void AttackRagdoll()
    {
        if (Game.state != Game.PLAY_MODE)
        {
            return;
        }

        Ragdoll ragdoll = Game.instance.GetRagdoll();
        ragdoll.AllAlivePartsTakeDamage(8E4f, m_attackWeaponType, Vector2.zero, null);
        ragdoll.AllAlivePartsTakeDamage(8E4f, m_attackWeaponType, Vector2.zero, null);
    }
}
