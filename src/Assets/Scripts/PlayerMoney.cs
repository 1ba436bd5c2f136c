/*
 * Keeps the player's dollars and euros in static fields shared by all callers, with static methods
 * to spend, add, load and reset them. An instance survives scene loads, resets money on Start and
 * watches typed keys for code words. Damage rewards pay only the increase over what was already
 * paid for the current record. A hand-mode snapshot lets a round's dollars be restored to the
 * starting value plus achievement money.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMoney : MonoBehaviour
{
    private const float MONEY_DIFFICULTY_MULTIPLER = 1.875f;

    private static int m_dollars = 0;
    private static int m_euros;
    private const int MONEY_FOR_DAMAGE = 3000;
    /// <summary>
    /// Amount already paid for the current damage record; GiveMoneyForDamageRecord pays only the
    /// change beyond it.
    /// </summary>
    private static int m_currDamageMoney = 0;

    private string m_cheatCode = string.Empty;
    private const int CHEAT_MAX_SIZE = 15;
    

    private static int m_dollarsBeforeRoundStart;
    private static int m_dollarsForAchievement;

    void Start()
    {
        ResetMoney();
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        if (Input.anyKeyDown)
        {
            m_cheatCode += Input.inputString;
            if(m_cheatCode.Length > CHEAT_MAX_SIZE)
            {
                // Keeps only the last 15 typed characters, so a code word typed at any time is
                // still found at the end of the buffer.
                m_cheatCode = m_cheatCode.Remove(0, m_cheatCode.Length - CHEAT_MAX_SIZE);
            }

            if (m_cheatCode.Contains("givemeeuro"))
            {
                IncEuros(50);
                m_cheatCode = string.Empty;
            }
            if (m_cheatCode.Contains("givemedollars"))
            {
                IncDollars(25000);
                m_cheatCode = string.Empty;
            }
            if (m_cheatCode.Contains("killdummy"))
            {
                GameObject.Find("FatalityManager").GetComponent<FatalityManager>().AttackRagdoll();
                m_cheatCode = string.Empty;
            }
            if (m_cheatCode.Contains("completeach"))
            {
                m_cheatCode = string.Empty;
            }
        }
    }

    public static bool CanBuy(int val)
    {
        // Spending down to exactly zero is allowed, e.g. 75 dollars can buy an item costing 75.
        return m_dollars - val >= 0 ? true : false;
    }
    public static void Buy(int val)
    {
        m_dollars -= val;
    }

    public static int GetDollars()
    {
        return m_dollars;
    }
    public static void ResetDollars()
    {
        m_dollars = 75;
    }

    public static void ZeroEuros()
    {
        m_euros = 0;
    }
    public static int GetEuros()
    {
        return m_euros;
    }
    public static void IncEuros(int val)
    {
        m_euros += val;
    }

    public static void IncDollars(int val, bool specialAdd = false)
    {
        // Achievement money is tracked only for special adds during hand-mode play, even when the
        // balance below is left unchanged.
        if (Game.state == "play" && GameMode.IsHandMode() && specialAdd)
            m_dollarsForAchievement += val;

        // The balance is not changed in sandbox or in game mode 3.
        if (!GameMode.GetInSandbox() && GameMode.GetGameMode() != 3)
            m_dollars += val;
    }

    public static void LoadMoney(int dollars, int euros)
    {
        m_dollars = dollars;
        m_euros = euros;
    }

    public static int GiveMoneyForDamageRecord(float totalDamagePrc)
    {
        if (totalDamagePrc > 1)
        {
            totalDamagePrc = 1.0f;
        }
        if (totalDamagePrc < 0)
        {
            totalDamagePrc = 0;
        }
        float multiplayer = 1.0f;
        if (GameMode.IsHandMode())
            multiplayer *= 1.2f;

        // E.g. 0.5 damage in hand mode gives 3000 * 0.5 * 1.2 = 1800; if 1000 was already paid,
        // dif is 800. A lower value gives a negative dif, which removes dollars.
        int dmg = Mathf.FloorToInt(MONEY_FOR_DAMAGE * totalDamagePrc * multiplayer);
        int dif = dmg - m_currDamageMoney;
        m_currDamageMoney = dmg;
        IncDollars(dif, false);
        return dif;
    }

    public static int GetMoneyForDamage(float totalDamagePrc)
    {
        // No clamping, no hand-mode multiplier, and nothing is paid.
        return Mathf.FloorToInt(MONEY_FOR_DAMAGE * totalDamagePrc);
    }

    public static void SetCurrRecordMoneyPrc(float prc)
    {
        m_currDamageMoney = (int)(prc * (MONEY_FOR_DAMAGE));
    }

    public static void ResetMoney()
    {
        m_euros = 0;
        m_dollars = 75;
    }

    public static void SaveMoneyHandMode()
    {
        m_dollarsForAchievement = 0;
        // Call at round start: clears achievement money and snapshots the balance for
        // LoadMoneyHandMode.
        m_dollarsBeforeRoundStart = m_dollars;
    }

    public static void LoadMoneyHandMode()
    {
        // Dollars gained during the round in any other way are dropped; only the snapshot plus
        // special adds remain.
        m_dollars = m_dollarsBeforeRoundStart + m_dollarsForAchievement;
    }
}
