/*
 * Hands out this component's transform, looked up once and then kept.
 */
using UnityEngine;

public class CachedTransform : MonoBehaviour
{
	private Transform m_cachedTransform;

	public Transform cachedTransform
	{
		get
		{
			if (m_cachedTransform == null)
				m_cachedTransform = transform;
			return m_cachedTransform;
		}
	}
}
