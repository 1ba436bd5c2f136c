/*
 * Static Progress sets a flag that Update turns into completion; Init clears the flag but does not
 * set progress values.
 */
using UnityEngine;

public class Achievement136 : BaseAchievement
{
	private static bool m_activated = false;

	public Achievement136()
	{
	}

	public override void Init()
	{
		m_activated = false;
	}

	public override void Update()
	{
		if (m_activated)
			m_completed = true;
	}

	static public void Progress()
	{
		m_activated = true;
	}
}
