/*
 * Tracks a set of distinct RagdollPart objects. AddPart skips duplicates and RemovePart takes a
 * part out, so progress is the current set size, and the achievement completes at 12.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement161 : BaseAchievement
{
	private static List<RagdollPart> m_webedParts = new List<RagdollPart>();

	public Achievement161()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 12;
		m_webedParts.Clear();
	}

	public override void Update()
	{
		m_curProgress = m_webedParts.Count;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void AddPart(RagdollPart part)
	{
		if (!m_webedParts.Contains(part))
			m_webedParts.Add(part);
	}

	static public void RemovePart(RagdollPart part)
	{
		m_webedParts.Remove(part);
	}
}
