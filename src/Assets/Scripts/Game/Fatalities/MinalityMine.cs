/*
 * One mine under Minality. On its first trigger contact with a RagdollPart it becomes a child of
 * that part and explodes 0.5 seconds later. The explosion spawns the effect, hides its own
 * children, pushes the part and bumps Minality's count. The mine and the explosion are destroyed
 * 0.4 seconds after that.
 */
using UnityEngine;
using System.Collections;

public class MinalityMine : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_explosion;
	private GameObject m_boom;
	private Minality m_minality;
	private bool m_stuck;

	void Start()
	{
		// The parent is captured here because Stick later reparents the mine to a ragdoll part.
		m_minality = transform.parent.gameObject.GetComponent<Minality>();
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if (!m_stuck && _collider.gameObject.GetComponent<RagdollPart>() != null)
		{
			// Set before the coroutine starts so later contacts during the delay are ignored.
			m_stuck = true;
			StartCoroutine( Stick(_collider.gameObject) );
		}
	}

	IEnumerator Stick(GameObject _mine)
	{
		yield return new WaitForSeconds(0.001f);
		transform.parent = _mine.transform;
		StartCoroutine( Boom() );
	}

	IEnumerator Boom()
	{
		yield return new WaitForSeconds(0.5f);

		m_boom = Instantiate(m_explosion) as GameObject;
		m_boom.transform.position = transform.position;

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}

		StartCoroutine( HideMine() );
		Explosion();
		m_minality.explosedMines += 1;
	}

	IEnumerator HideMine()
	{
		yield return new WaitForSeconds(0.4f);
		Destroy(m_boom);
		Destroy(gameObject);
	}

	void Explosion()
	{
        // Points from the mine to the part's origin and is scaled to 0.5, pushing the part away
        // from the mine.
        Vector3 dist = transform.parent.position - transform.position;
        dist.Normalize();
        dist *= 0.5f;
        transform.parent.gameObject.GetComponent<RagdollPart>().SetImpuls(dist);

        SoundManager.PlayMineExplosion(1f);
	}
}
