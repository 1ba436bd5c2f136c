/*
 * Holds a start and end point with a midpoint derived on read: (10,0,0) to (20,4,0) gives
 * (15,2,0).
 */
using UnityEngine;

public class LightningSegment {

	private Vector3 m_startPoint = default(Vector2);
	private Vector3 m_endPoint = default(Vector2);

	public LightningSegment(Vector3 _start, Vector3  _end){
		m_startPoint = _start;
		m_endPoint = _end;
	}

	public Vector3 startPoint{
		get{ return m_startPoint; }
	}

	public Vector3 midPoint{
		get{ return m_startPoint + (m_endPoint - m_startPoint)/2; }
	}

	public Vector3 endPoint{
		get{ return m_endPoint; }
	}


}
