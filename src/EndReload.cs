/*
 * Latches a reload-finished flag, set directly or only in hand mode, until ResetReloadTrigger
 * clears it.
 */
using UnityEngine;

public class EndReload : MonoBehaviour
{
	public bool m_reloadEnded;

	public void TriggerEndReload()
	{
		m_reloadEnded = true;
	}

	public void TriggerEndReloadHandMode()
	{
		if (GameMode.IsHandMode())
		{
			m_reloadEnded = true;
		}
	}

	public bool IsReloadEnded()
	{
		return m_reloadEnded;
	}

	public void ResetReloadTrigger()
	{
		m_reloadEnded = false;
	}
}
