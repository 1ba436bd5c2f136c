/*
 * Completes on Update once Complete has set the static flag, and Init clears the flag without
 * touching progress.
 */
using UnityEngine;

public class Achievement323 : BaseAchievement
{

	private static bool m_done = false;

	public Achievement323()
	{

	}

	public override void Init()
	{
		m_done = false;
	}

	public override void Update()
	{
		if (m_done)
		{
			m_completed = true;
		}
	}

	public static void Complete()
	{
		m_done = true;
	}

}
