/*
 * Tracks four static flags set by Left, Right, Up and Down. Update counts how many are set, and
 * the achievement completes when all four are true. Init calls GameStart, and GameStart and Reset
 * both clear every flag.
 */
using UnityEngine;

public class Achievement133 : BaseAchievement
{
	private static bool left = false;
	private static bool right;
	private static bool up;
	private static bool down;

	public Achievement133()
	{
	}

	public override void Init()
	{
		GameStart();

		m_curProgress = 0;
		m_maxProgress = 4;
	}

	public override void Update()
	{
		// Progress is recounted from zero each time, so clearing the flags lowers it again.
		m_curProgress = 0;
		if (left)
			++m_curProgress;
		if (right)
			++m_curProgress;
		if (up)
			++m_curProgress;
		if (down)
			++m_curProgress;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	public override void GameStart()
	{
		left = down = up = right = false;
	}

	static public void Left()
	{
		left = true;
	}

	static public void Right()
	{
		right = true;
	}

	static public void Up()
	{
		up = true;
	}

	static public void Down()
	{
		down = true;
	}

	static public void Reset()
	{
		left = down = up = right = false;
	}
}
