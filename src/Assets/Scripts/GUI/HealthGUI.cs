/*
 * Shows the damage bar for the current ragdoll. Each frame it reads total damage and health,
 * scales a green bar for damage up to the saved record and a second bar for damage beyond it, and
 * moves the numeric label and gradient to the bar's end. StartInit must run before Init and the
 * other members, because it finds every child object and picks which weapon-unlock strip to show
 * by game mode. When a new record is set, the record line moves, money is paid out, and each
 * unlock icon the bar has reached is opened through the building or hand-mode weapons GUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthGUI : MonoBehaviour
{
    GameObject m_weapons1 = null;
    GameObject m_weaponsDungeon = null;
    GameObject m_weaponsHand = null;

    BuildingGUI m_buildingGUI = null;
    HandModeWeaponsGUI m_handModeWeaponsGUI = null;

    Ragdoll m_ragdoll = null;
    GameObject m_recordBar = null;
    GameObject m_greenBar = null;
    GameObject m_greenGradient = null;
    GameObject m_damageRecordLine = null;
    NewWeapons m_newWeapons = null;
    GameObject m_record = null;

    /// <summary>
    /// Highest damage reached, in health units; it is the split point between the green bar and the
    /// record bar.
    /// </summary>
    float m_damageRecord = 0;
    Text m_damage = null;
    /// <summary>
    /// Last damage read from the ragdoll; a change triggers the gradient blink.
    /// </summary>
    float m_damageVal = 0;

    DamageGradient _damageGradient;

    Transform _recordBarTransform;
    RectTransform _greenBarTransform;
    RectTransform _damageTransform;

    void Start()
    {

    }
    /// <summary>
    /// Must be called once before any other member. It caches every child the class uses by name
    /// and activates exactly one of the three weapon strips, chosen by the same mode test as
    /// CheckOpenedWeapons.
    /// </summary>
    public void StartInit()
    {
        GameObject canvas = GameObject.Find("Canvas");
        m_buildingGUI = canvas.GetComponent<GUIManager>().GetBuildingGUI();
        m_handModeWeaponsGUI = GameObject.Find("Canvas").GetComponent<GUIManager>().handModeWeaponsGUI;

        m_damage = gameObject.transform.Find("health_val").GetComponent<Text>();
        m_greenBar = gameObject.transform.Find("health_bar").gameObject;
        m_greenGradient = gameObject.transform.Find("health_gradient").gameObject;
        m_damageRecordLine = gameObject.transform.Find("damage_record").gameObject;
        m_recordBar = gameObject.transform.Find("record_bar").gameObject;
        m_weapons1 = transform.Find("weapons_1").gameObject;
        m_weaponsDungeon = transform.Find("weapons_dungeon").gameObject;
        m_weaponsHand = transform.Find("weapons_hand").gameObject;

        m_weapons1.SetActive(false);
        m_weaponsDungeon.SetActive(false);
        m_weaponsHand.SetActive(false);

        if (GameMode.IsDungeonMode())
        {
            m_weaponsDungeon.SetActive(true);
        }
        else if (GameMode.IsHandMode())
        {
            m_weaponsHand.SetActive(true);
        }
        else
        {
            m_weapons1.SetActive(true);
        }

        m_newWeapons = transform.Find("new_weapons").GetComponent<NewWeapons>();
        m_record = transform.Find("record").gameObject;
        _damageGradient = m_greenGradient.GetComponent<DamageGradient>();

        _recordBarTransform = m_recordBar.transform;
        _greenBarTransform = m_greenBar.transform as RectTransform;
        _damageTransform = m_damage.transform as RectTransform;
    }

    public void Init(Ragdoll ragdoll)
    {
        m_ragdoll = ragdoll;
    }
    /// <summary>
    /// Records the current damage if it beats the record, paying out unless in sandbox. It then
    /// detaches the ragdoll and empties the bar.
    /// </summary>
    public void Stop()
    {
        UpdateRecordPos(false);
        m_ragdoll = null;
        m_damage.text = string.Empty;
        SetPrc(0, 0);
    }

    private void Update()
    {
        // Nothing updates until Init supplies a ragdoll, and Stop clears it again.
        if (m_ragdoll)
        {
            int totalHealth = m_ragdoll.GetTotalHealth();
            float damage = m_ragdoll.GetTotalDamage();
            if (damage != m_damageVal)
            {
                m_damageVal = damage;
                _damageGradient.Blink();

            }
            // calc damage record


            float curDamage = Mathf.Min(m_damageVal, m_damageRecord);
            // Splits the damage: the part up to the record fills the green bar and the rest fills
            // the record bar. Example: with health 1000 and record 300, damage 450 gives 0.3 and
            // 0.15, and damage 200 gives 0.2 and 0.
            float curDamagePrc = curDamage / totalHealth;

            float newDamagePrc = 0;
            if (m_damageVal > m_damageRecord)
            {
                newDamagePrc = (m_damageVal - m_damageRecord) / totalHealth;
            }


            m_damage.text = string.Empty + (int)m_damageVal;
            SetPrc(curDamagePrc, newDamagePrc);

        }
    }

    public void HideRecordPos()
    {
        m_damageRecordLine.transform.localPosition = new Vector2(-20, m_damageRecordLine.transform.localPosition.y);
    }
    /// <summary>
    /// Takes the current damage as the new record when it is higher. It moves the record line to
    /// its spot on the bar, capped at the bar's width. Unless onlyMoveBar is set or the game is in
    /// sandbox, it pays money for the fraction reached and shows it at the line. forceUpdatePos
    /// resets the shown damage to the record and redraws the line there without saving a new
    /// record.
    /// </summary>
    public void UpdateRecordPos(bool onlyMoveBar = false, bool forceUpdatePos = false)
    {
        if (m_ragdoll == null)
            return;

        if (forceUpdatePos)
        {
            m_damageVal = m_damageRecord;
        }

        if (m_damageVal > m_damageRecord || forceUpdatePos)
        {
            if (forceUpdatePos == false)
            {
                GameMode.UpdateDamageRecord((int)m_damageVal);
                m_damageRecord = m_damageVal;
            }

            float totalHealth = m_ragdoll.GetTotalHealth();
            // Example: damage 600 of 1000 health on a 500-wide bar gives x = 300; damage above
            // health would pass the width, so it is clamped.
            float x = m_damageVal / totalHealth * _greenBarTransform.rect.width;
            if (x > _greenBarTransform.rect.width)
                x = _greenBarTransform.rect.width;

            m_damageRecordLine.transform.localPosition = new Vector2(x, m_damageRecordLine.transform.localPosition.y);

            float len = m_ragdoll.GetTotalHealth();
            // The fraction passed on for money is the unclamped damage over health.
            float lenPrc = m_damageVal / len;

            // calc money
            if (GameMode.GetInSandbox())
                onlyMoveBar = true;

            if (onlyMoveBar == false)
            {
                int money = PlayerMoney.GiveMoneyForDamageRecord(lenPrc);
                m_record.GetComponent<DamageRecord>().SetXPos(x, money);
            }

        }
    }
    /// <summary>
    /// Lays out the bar from two fractions of total health. The green bar scales to prc, the record
    /// bar starts at the green bar's end and scales to recordPrc, and the gradient sits at the
    /// combined end. The label trails 20 units behind that end but never goes left of its own
    /// width. Example on a 500-wide bar with 0.3 and 0.15: green ends at 150, gradient at 225,
    /// label at 205.
    /// </summary>
    private void SetPrc(float prc, float recordPrc)
    {
        _greenBarTransform.localScale = new Vector3(prc, _greenBarTransform.localScale.y, _greenBarTransform.localScale.z);

        float x = prc * _greenBarTransform.rect.width;

        float xx = (prc + recordPrc) * _greenBarTransform.rect.width;
        m_greenGradient.transform.localPosition = new Vector3(xx, m_greenGradient.transform.localPosition.y, m_greenGradient.transform.localPosition.z);

        float damageX = Mathf.Max(_damageTransform.rect.width, xx - 20);

        _damageTransform.localPosition = new Vector3(damageX, _damageTransform.localPosition.y, _damageTransform.localPosition.z);

        _recordBarTransform.localScale = new Vector3(recordPrc, _recordBarTransform.localScale.y, _recordBarTransform.localScale.z);
        _recordBarTransform.localPosition = new Vector3(x, _recordBarTransform.localPosition.y, _recordBarTransform.localPosition.z);

        // Icons behind the combined end open with the new-weapon animation as the bar passes them
        // during play.
        CheckOpenedWeapons(xx, true);


    }
    public int GetRecordDamage()
    {
        return (int)m_damageRecord;
    }
    public int GetMaxDamage()
    {
        int val = (int)Mathf.Max(m_damageRecord, m_damageVal);
        return val;
    }
    public float GetRecordPosX()
    {
        return m_damageRecordLine.transform.localPosition.x;
    }
    /// <summary>
    /// Sets the record and places the record line, scaling by a fixed maximum damage per mode
    /// rather than by the ragdoll's health: 16100 normally, 50000.16 in sandbox, 8050 in hand mode.
    /// Example: a record of 8050 in normal mode puts the line at half the bar. Icons up to the line
    /// open without the open animation, except in sandbox and desert mode, where this step is
    /// skipped.
    /// </summary>
    public void SetRecordDamage(int val, bool addNewWeaponBlink = true, bool fromLoadGame = false)
    {
        m_damageRecord = val;

        float maxVal = 16100;
        if (GameMode.GetInSandbox())
        {
            maxVal = 50000.16f;
        }
        else if (GameMode.IsHandMode())
        {
            maxVal = 8050;
        }

        float prc = m_damageRecord / maxVal;

        if (prc > 1)
            prc = 1;

        // Only when loading a game is the money progress set to this fraction.
        if (fromLoadGame)
        {
            PlayerMoney.SetCurrRecordMoneyPrc(prc);
        }

        float x = prc * _greenBarTransform.rect.width;

        m_damageRecordLine.transform.localPosition = new Vector3(x, m_damageRecordLine.transform.localPosition.y, m_damageRecordLine.transform.localPosition.z);

        if (GameMode.GetInSandbox() == false && GameMode.GetGameMode() != GameMode.M_DESERT)
            CheckOpenedWeapons(x, false, addNewWeaponBlink);
    }

    /// <summary>
    /// Opens every active unlock icon at or left of x in the current mode's strip and hides it.
    /// With addOpenAnimation, the first icon opened plays a sound, shows in the new-weapons popup
    /// and ends the loop, so one icon is announced per call. In hand mode a box icon turns the flag
    /// off for itself and every later icon in that call.
    /// </summary>
    private void CheckOpenedWeapons(float x, bool addOpenAnimation = true, bool addNewWeaponBlink = true)
    {
        GameObject weapons_list = m_weapons1;
        if (GameMode.IsDungeonMode())
        {
            weapons_list = m_weaponsDungeon;
        }
        else if (GameMode.IsHandMode())
        {
            weapons_list = m_weaponsHand;
        }

        for (int i = 0; i < weapons_list.transform.childCount; i++)
        {
            GameObject icon = weapons_list.transform.GetChild(i).gameObject;
            // Icons already opened were deactivated, so later calls skip them.
            if (icon.activeInHierarchy)
            {
                float iconX = icon.transform.localPosition.x;
                if (x >= iconX)
                {
                    WeaponUnlockIcon w = icon.GetComponent<WeaponUnlockIcon>();
                    if (GameMode.IsHandMode())
                    {
                        m_handModeWeaponsGUI.OpenWeapon(w.m_hmWeaponId, addNewWeaponBlink);

                        if (w.m_hmWeaponId == HM_WeaponType.BOX_1 || w.m_hmWeaponId == HM_WeaponType.BOX_2
                           || w.m_hmWeaponId == HM_WeaponType.BOX_3 || w.m_hmWeaponId == HM_WeaponType.BOX_4)
                        {
                            addOpenAnimation = false;
                        }
                    }

                    else
                    {
                        m_buildingGUI.OpenWeapon(w.m_weaponId, addNewWeaponBlink);
                    }

                    // Until the rating prompt has been shown, opening an icon placed beyond 870
                    // sets m_showRatingAfterStops to 1.
                    if (GameSave.gameData.m_appRatingShown == 0)
                    {
                        if (iconX > 870)
                        {
                            GameSave.gameData.m_showRatingAfterStops = 1;
                        }
                    }


                    // Popup position follows the bar end with a 15-unit offset, kept between 142
                    // and 1725.
                    float newWeaponIconX = x + 15;
                    if (newWeaponIconX < 142)
                        newWeaponIconX = 142;
                    if (newWeaponIconX > 1725)
                        newWeaponIconX = 1725;

                    icon.SetActive(false);


                    if (addOpenAnimation)
                    {
                        UISounds.NewWeaponOpen();
                        Image newWeaponIconImg = icon.GetComponent<Image>();

                        // Hand-mode icons carry their own weapon type, so their name is looked up
                        // through the placement-weapon id that type maps to.
                        int id = w.m_weaponId;
                        if (w.m_hmWeaponId != HM_WeaponType.NONE && GameMode.IsHandMode())
                        {
                            id = HandModeToPlacementWeaponId(w.m_hmWeaponId);
                        }

                        string name = BuildingGUI.GetWeaponNameById(id);

                        m_newWeapons.AddWeapon(name, newWeaponIconImg, newWeaponIconX);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps a hand-mode weapon type to the placement-weapon id used for name lookup; any type not
    /// listed, including NONE and the boxes, gives 0.
    /// </summary>
    public static int HandModeToPlacementWeaponId(HM_WeaponType type)
    {
        switch (type)
        {
            case HM_WeaponType.MINIGUN: return 5;
            case HM_WeaponType.CROSSBOW: return 4;
            case HM_WeaponType.AXE: return 9;
            case HM_WeaponType.MACE: return 12;
            case HM_WeaponType.DAGGER: return 24;
            case HM_WeaponType.BOMB: return 30;
            case HM_WeaponType.SHOTGUN: return 19;
            case HM_WeaponType.ROCKET: return 15;
            case HM_WeaponType.FIRE_DRAGON: return 54;
            case HM_WeaponType.ICE_DRAGON: return 55;
            case HM_WeaponType.BLACKHOLE: return 27;
            case HM_WeaponType.SPIDER: return 64;
            case HM_WeaponType.BALLOON: return 101;
            case HM_WeaponType.FISH: return 21;
            case HM_WeaponType.BARREL: return 18;
            case HM_WeaponType.TESLA: return 13;
            case HM_WeaponType.GOBLIN: return 50;
            case HM_WeaponType.MONSTRO: return 32;
            case HM_WeaponType.FAN: return 100;

            case HM_WeaponType.FORMATION: return 102;
            case HM_WeaponType.WATER_LEVEL: return 103;

            case HM_WeaponType.FREE_HAND: return 104;
        }

        return 0;
    }
    /// <summary>
    /// Only the default strip is toggled, whatever the game mode.
    /// </summary>
    public void ShowWeaponsBar()
    {
        m_weapons1.SetActive(true);
    }
    public void HideWeaponsBar()
    {
        m_weapons1.SetActive(false);
    }
    /// <summary>
    /// Damage last read from the ragdoll, which may be below the record.
    /// </summary>
    public float damageVal
    {
        get { return m_damageVal; }
    }
}
