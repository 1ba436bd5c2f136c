/*
 * Trigger for a tesla ray: counts overlapping colliders tagged Player, remembers the last one
 * entered, and in Update asks the Tesla to attack it, or to stop when ammo runs out or nothing
 * overlaps. SetTesla must be called before any trigger fires.
 */
using UnityEngine;

public class TeslaRay : MonoBehaviour
{
	private Tesla m_tesla;
	private bool m_needAttack = false;
	private GameObject m_lastPart = null;
	private Renderer m_renderer;
	private int m_partsCounter = 0;

	void Start ()
	{
		m_renderer = GetComponent<Renderer>();
		m_renderer.sortingOrder = 130;
		m_renderer.sortingLayerName = "FX";
	}
	
	void Update ()
	{
		if(m_tesla && m_lastPart)
		{
			// A dead RagdollPart target is dropped and the rest of this frame is skipped.
			if (m_lastPart.GetComponent<RagdollPart> ().isDead) {
				m_lastPart = null;
				return;
			}

			if(m_needAttack && m_tesla.GetState() == 3)
			{
				m_tesla.ForceAttack(m_lastPart.GetComponent<RagdollPart>(), 0);
				m_tesla.ChangeState(2);
			}

			if(m_tesla.m_ammo == 0)
			{
				m_needAttack = false;
				m_tesla.StopLightening();
			}
		}

		if (m_tesla) {
			int state = m_tesla.GetState ();
			if (m_tesla.m_ammo == 0) {
				m_needAttack = false;
				m_tesla.StopLightening ();
			}
		}
	}

	void OnTriggerEnter2D(Collider2D _collision)
	{
		if(_collision.gameObject.tag == "Player"
		   && m_tesla.GetState() != 5)
		{ 
			m_needAttack = true;
			m_lastPart = _collision.gameObject;
			m_partsCounter ++;
		}
	}

	void OnTriggerExit2D(Collider2D _collision)
	{
		if(_collision.gameObject.tag == "Player")
		{ 
			m_partsCounter --;
			// Clamped at zero so extra exits cannot leave the counter negative; the ray stops only
			// when no part overlaps.
			if (m_partsCounter <= 0) {
				m_partsCounter = 0;
				m_needAttack = false;
				m_tesla.StopLightening ();
			}
		}
	}
		
	public void SetTesla(Tesla tesla)
	{
		m_tesla = tesla;
	}

	public bool needAttack{ get{ return m_needAttack; } }

	public float GetDamage()
	{
		return m_tesla.GetDamage();
	}
}
