/*
 * Completes when each of three counters, spider, fish and goblin, is above zero, giving one point
 * each. The Inc methods add signed amounts, so a counter that falls back to zero or below stops
 * counting.
 */
using UnityEngine;

public class Achievement165 : BaseAchievement
{
	private static int m_spider = 0;
	private static int m_fish = 0;
	private static int m_goblin = 0;

	public Achievement165()
	{
	}

	public override void Init()
	{
		m_spider = 0;
		m_fish = 0;
		m_goblin = 0;
		m_curProgress = 0;
		m_maxProgress = 3;
	}

	public override void Update()
	{
		m_curProgress = 0;
		if (m_spider > 0)
			++m_curProgress;
		if (m_fish > 0)
			++m_curProgress;
		if (m_goblin > 0)
			++m_curProgress;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void IncFish(int val)
	{
		m_fish += val;
	}

	static public void IncSpider(int val)
	{
		m_spider += val;
	}

	static public void IncGoblin(int val)
	{
		m_goblin += val;
	}
}
