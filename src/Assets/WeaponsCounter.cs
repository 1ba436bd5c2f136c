/*
 * Tracks how many of each weapon type have been built and how many are allowed, using static
 * arrays shared by every caller and indexed by type from 0 to 76. Init fills in the limits,
 * ResetCounters zeroes the counts, AddWeapon and RemoveWeapon move a count by one, and the getters
 * compare counts against limits.
 */
using UnityEngine;

public class WeaponsCounter : MonoBehaviour
{
	// сколько раз создано определенное оружие
	private static int[] m_weaponsCount = new int[77];

	// сколько надо создать
	private static int[] m_weaponsMaxCount = new int[77];

	public static void Init()
	{
		// A limit of -1 means no cap. Indices not set here keep 0, such as 16, 20 and 71 to 76.
		m_weaponsMaxCount [0] = -1;
		m_weaponsMaxCount [1] = -1;
		m_weaponsMaxCount [2] = -1;
		m_weaponsMaxCount [3] = -1;
		m_weaponsMaxCount [4] = -1;
		m_weaponsMaxCount [5] = -1;
		m_weaponsMaxCount [6] = -1;
		m_weaponsMaxCount [7] = -1;
		m_weaponsMaxCount [8] = 2;
		m_weaponsMaxCount [9] = -1;
		m_weaponsMaxCount [10] = -1;
		m_weaponsMaxCount [11] = 1;
		m_weaponsMaxCount [12] = 3;
		m_weaponsMaxCount [13] = -1;
		m_weaponsMaxCount [14] = -1;
		m_weaponsMaxCount [15] = -1;
		m_weaponsMaxCount [17] = -1;
		m_weaponsMaxCount [18] = -1;
		m_weaponsMaxCount [19] = -1;
		m_weaponsMaxCount [21] = -1;
		m_weaponsMaxCount [23] = 1;
		m_weaponsMaxCount [24] = -1;
		m_weaponsMaxCount [25] = -1;
		m_weaponsMaxCount [26] = -1;
		m_weaponsMaxCount [27] = -1;
		m_weaponsMaxCount [28] = -1;
		m_weaponsMaxCount [29] = -1;
		m_weaponsMaxCount [30] = -1;
		m_weaponsMaxCount [31] = -1;
		m_weaponsMaxCount [32] = -1;
		m_weaponsMaxCount [33] = -1;
		m_weaponsMaxCount [34] = -1;
		m_weaponsMaxCount [39] = -1;
		m_weaponsMaxCount [40] = -1;
		m_weaponsMaxCount [41] = -1;
		m_weaponsMaxCount [42] = -1;
		m_weaponsMaxCount [43] = -1;
		m_weaponsMaxCount [44] = -1;
		m_weaponsMaxCount [45] = -1;
		m_weaponsMaxCount [46] = -1;
		m_weaponsMaxCount [48] = -1;
		m_weaponsMaxCount [49] = -1;
		m_weaponsMaxCount [50] = -1;
		m_weaponsMaxCount [51] = -1;
		m_weaponsMaxCount [53] = -1;
		m_weaponsMaxCount [54] = 1;					
		m_weaponsMaxCount [55] = 1;

			// In the sandbox, types 54 and 55 lose their cap of 1.
			if( GameMode.GetInSandbox() )
			{
				m_weaponsMaxCount [54] = -1;
				m_weaponsMaxCount [55] = -1;
			}

			m_weaponsMaxCount [56] = -1;
			m_weaponsMaxCount [57] = 1;
			m_weaponsMaxCount [58] = -1;
			m_weaponsMaxCount [59] = -1;
			m_weaponsMaxCount [60] = -1;
			m_weaponsMaxCount [61] = -1;
			m_weaponsMaxCount [62] = -1;
			m_weaponsMaxCount [64] = -1;
			m_weaponsMaxCount [63] = 2;
			m_weaponsMaxCount [65] = -1;
			m_weaponsMaxCount [66] = -1;
			m_weaponsMaxCount [67] = -1;
			m_weaponsMaxCount [68] = -1;
			m_weaponsMaxCount [69] = -1;
			m_weaponsMaxCount [70] = -1;
	}

	public static void ResetCounters()
	{
		for (int i = 0; i < 77; ++i) {
			m_weaponsCount [i] = 0;
		}
	}

	/// <summary>
	/// There is no bounds check: a type outside 0 to 76 throws, and removing more than were added
	/// makes the count negative.
	/// </summary>
	public static void AddWeapon(int _type)
	{
		++m_weaponsCount [_type];
	}

	public static void RemoveWeapon(int _type)
	{
		--m_weaponsCount [_type];
	}

	public static int GetWeaponMaxCount(int _type)
	{
		return m_weaponsMaxCount [_type];
	}

	public static int GetWeaponRemaining(int _type)
	{
		// With a cap of 2 and 1 built, this returns 1. For an uncapped -1 entry, it returns -1
		// minus the count.
		return m_weaponsMaxCount [_type] - m_weaponsCount [_type];
	}

	public static bool IsWeaponEnded(int _type)
	{
		// Uncapped types never end. A cap of 0 reports the type as ended even with none built,
		// since 0 >= 0.
		if (m_weaponsMaxCount [_type] == -1)
			return false;
		
		if (m_weaponsCount [_type] >= m_weaponsMaxCount [_type])
			return true;
		else
			return false;
	}
}
