/*
 * Stages a hook fatality around the held ragdoll. Two hooks with chains start at x = -10 and 10,
 * and MoveToRagdoll pushes them inward every frame. A HookalityHookSensor on each hook calls
 * HookTouchBody on contact; that call stops the hook and pins its chain's last link. The second
 * contact starts StartMoveBack, which lightens ragdoll parts 6 to 8 and hinges the hooks to parts
 * 6 and 7. MoveBack then pulls both chains outward, and half a second later Break releases a
 * ragdoll joint, sprays blood, slows time briefly and shows the title text. m_hookOnBody and
 * m_leftBody/m_rightBody carry the state between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hookality : MonoBehaviour 
{
	[SerializeField] private GameObject				m_bloodPref;
	[SerializeField] private GameObject				m_word;

	private GameObject								m_mainBody;
	private GameObject								m_leftHook;
	private GameObject								m_rightHook;
	private GameObject								m_leftChain;
	private GameObject								m_rightChain;
	private Ragdoll 								m_ragdoll;
	private DecalManager					        m_bloodManager;

    private RagdollPart                             m_body0;
    private RagdollPart                             m_body1;
    private RagdollPart                             m_body2;

	/// <summary>
	/// Number of accepted hook contacts, from 0 to 2; reaching 2 ends MoveToRagdoll and starts the
	/// pull back.
	/// </summary>
	private int										m_hookOnBody;

	/// <summary>
	/// Rigidbodies of each chain's children in hierarchy order; the last entry is treated as the
	/// chain's outer end.
	/// </summary>
	private List<Rigidbody2D>						m_arrLeftChains = new List<Rigidbody2D>();
	private List<Rigidbody2D>						m_arrRightChains = new List<Rigidbody2D>();

    /// <summary>
    /// Set when the matching hook attaches; a non-null value stops the inward force on that hook.
    /// </summary>
    private GameObject m_leftBody;
    private GameObject m_rightBody;

    private int speed = 10;

	void Start()
	{
		m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();

		m_mainBody = m_ragdoll.mainBody.gameObject;
        // Moved first so the hooks' and chains' unchanged y values follow the body's height.
        transform.position = m_mainBody.transform.position;

		m_leftHook = transform.Find("hook_animation_left").gameObject;
		m_rightHook = transform.Find("hook_animation_right").gameObject;
		m_leftChain = transform.Find("chain_left").gameObject;
		m_rightChain = transform.Find("chain_right").gameObject;

		m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

        m_body0 = m_ragdoll.GetPartByType(6);
        m_body1 = m_ragdoll.GetPartByType(7);
        m_body2 = m_ragdoll.GetPartByType(8);

		Vector3 pos = m_leftHook.transform.position;
		// Hooks start 10 units on either side of world x = 0, and each chain sits 0.4 further out
		// than its hook.
		pos.x = -10;
		m_leftHook.transform.position = pos;
		pos.x -= 0.4f;
		m_leftChain.transform.position = pos;

		pos = m_rightHook.transform.position;
		pos.x = 10;
		m_rightHook.transform.position = pos;
		pos.x += 0.4f;
		m_rightChain.transform.position = pos;

		// Velocities are cleared before the body goes kinematic, so it stays put while the hooks
		// come in.
		m_mainBody.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		m_mainBody.GetComponent<Rigidbody2D>().angularVelocity = 0;
        m_mainBody.GetComponent<Rigidbody2D>().isKinematic = true;

        CreateChainArr();

		StartCoroutine(MoveToRagdoll());
		FatalitySound.PlayFatalitySound(FatalitySoundType.MACEALITY_SHOW, null, 1, true, 1);
	}

	/// <summary>
	/// Must run before MoveToRagdoll, which indexes the last entry of each list and so needs at
	/// least one chain child.
	/// </summary>
	private void CreateChainArr()
	{
		int count = m_leftChain.transform.childCount;

		for (int i = 0; i < count; i++)
		{
			m_arrLeftChains.Add(m_leftChain.transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>());
		}

		count = m_rightChain.transform.childCount;

		for (int i = 0; i < count; i++)
		{
			m_arrRightChains.Add(m_rightChain.transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>());
		}
	}

	IEnumerator MoveToRagdoll()
	{
		// Repeats every frame until both hooks have attached. Each hook still without a body gets
		// a 1.5 inward impulse per frame.
		while (m_hookOnBody != 2)
        {
            if (!m_leftBody)
            {
                m_leftHook.GetComponent<Rigidbody2D>().AddForce(new Vector2(1.5f, 0), ForceMode2D.Impulse);
            }
            if (!m_rightBody)
            {
                m_rightHook.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1.5f, 0), ForceMode2D.Impulse);
            }					

			// Only the integer first half of each chain is pushed; with 9 links that is indices 0
			// to 3.
			for (int i = 0; i < m_arrLeftChains.Count/2; i++)
            {
                m_arrLeftChains[i].AddForce(new Vector2(1.5f, 0), ForceMode2D.Impulse);
            }				

			for (int i = 0; i < m_arrRightChains.Count/2; i++)
            {
                m_arrRightChains[i].AddForce(new Vector2(-1.5f, 0), ForceMode2D.Impulse);
            }
			// Each side's last link is made kinematic once it lies within x = ±12, holding the
			// chain's outer end while the hooks keep travelling.
			if (m_arrLeftChains[m_arrLeftChains.Count - 1].position.x > -12)
			{
				m_arrLeftChains[m_arrLeftChains.Count - 1].velocity = Vector2.zero;
				m_arrLeftChains[m_arrLeftChains.Count - 1].angularVelocity = 0;
				m_arrLeftChains[m_arrLeftChains.Count - 1].isKinematic = true;
			}
			if (m_arrRightChains[m_arrRightChains.Count - 1].position.x < 12)
			{
				m_arrRightChains[m_arrLeftChains.Count - 1].velocity = Vector2.zero;
				m_arrRightChains[m_arrLeftChains.Count - 1].angularVelocity = 0;
				m_arrRightChains[m_arrRightChains.Count - 1].isKinematic = true;
			}
            yield return null;
        }
	}

    IEnumerator MoveBack()
    {
		// Both hooks are stopped and made kinematic and the last links are released; after 0.1 s
		// every link of both chains gets an outward impulse each frame.
		m_leftHook.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		m_leftHook.GetComponent<Rigidbody2D>().angularVelocity = 0;

		m_rightHook.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		m_rightHook.GetComponent<Rigidbody2D>().angularVelocity = 0;

		m_leftHook.GetComponent<Rigidbody2D>().isKinematic = true;
		m_rightHook.GetComponent<Rigidbody2D>().isKinematic = true;

		m_arrLeftChains[m_arrLeftChains.Count - 1].isKinematic = false;
		m_arrRightChains[m_arrRightChains.Count - 1].isKinematic = false;

		yield return new WaitForSeconds(0.1f);

        // The loop ends only when the left hook's x reaches -20; the right side is not checked.
        while (m_leftHook.transform.position.x > -20)
        {
            for (int i = 0; i < m_arrLeftChains.Count; i++)
			{
				m_arrLeftChains[i].AddForce(new Vector2(-1.5f, 0), ForceMode2D.Impulse);
			}

			for (int i = 0; i < m_arrRightChains.Count; i++)
			{
				m_arrRightChains[i].AddForce(new Vector2(1.5f, 0), ForceMode2D.Impulse);
			}
            yield return null;
        }
    }

	IEnumerator StartMoveBack()
	{
        // Starts half a second after the second hook attaches.
        yield return new WaitForSeconds(0.5f);
        GameObject body0 = m_ragdoll.GetPartByType(6).gameObject;
		GameObject body1 = m_ragdoll.GetPartByType(7).gameObject;
        GameObject body2 = m_ragdoll.GetPartByType(8).gameObject;

        body0.GetComponent<Rigidbody2D>().isKinematic = false;
        // useAutoMass is switched off so the 0.01 mass set below is kept instead of being computed
        // from collider density.
        body0.GetComponent<Rigidbody2D>().useAutoMass = false;

		body1.GetComponent<Rigidbody2D>().useAutoMass = false;
        body2.GetComponent<Rigidbody2D>().useAutoMass = false;

		body0.GetComponent<Rigidbody2D>().mass = 0.01f;
		body1.GetComponent<Rigidbody2D>().mass = 0.01f;
		body2.GetComponent<Rigidbody2D>().mass = 0.01f;

		// As triggers, the three parts no longer push physically against other colliders.
		body0.GetComponent<PolygonCollider2D>().isTrigger = true;
        body1.GetComponent<PolygonCollider2D>().isTrigger = true;
        body2.GetComponent<PolygonCollider2D>().isTrigger = true;

        // The left hook is hinged to part 6 and the right hook to part 7.
        m_leftHook.GetComponent<HingeJoint2D>().enabled = true;
		m_rightHook.GetComponent<HingeJoint2D>().enabled = true;
        m_leftHook.GetComponent<HingeJoint2D>().connectedBody = body0.GetComponent<Rigidbody2D>();
        m_rightHook.GetComponent<HingeJoint2D>().connectedBody = body1.GetComponent<Rigidbody2D>();

		body0.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        body1.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;

		m_leftHook.GetComponent<Rigidbody2D>().isKinematic = false;
		m_leftHook.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

		// Each chain's end link is freed but locked on y, so it can only slide horizontally.
		m_leftChain.transform.Find("last").gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
		m_leftChain.transform.Find("last").gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
		m_leftChain.transform.Find("last").gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

		m_rightHook.GetComponent<Rigidbody2D>().isKinematic = false;
		m_rightHook.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

		m_rightChain.transform.Find("last").gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
		m_rightChain.transform.Find("last").gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
		m_rightChain.transform.Find("last").gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

		ResetChain();
		
        // MoveBack runs to its first yield at once, which makes the hooks kinematic again just
        // after they were made dynamic here; Break turns them dynamic again 0.5 s later.
        StartCoroutine(MoveBack());
		StartCoroutine(Break());
	}

	/// <summary>
	/// Zeroes the linear velocity of the link at each index on both chains, using the left chain's
	/// child count for both.
	/// </summary>
	private void ResetChain()
	{
		for (int i = 0; i < m_leftChain.transform.childCount; i++)
		{
            m_leftChain.transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			m_rightChain.transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
	}

	IEnumerator Break()
	{
		yield return new WaitForSeconds(0.5f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.MACEALITY_FLESH, m_ragdoll.audioSourceMain, 1, true, 1);
		GameObject ttj = m_ragdoll.GetPartByType(7).gameObject;

		// If part 7 has a Joint2D, the first one found is disabled; otherwise the joints on parts
		// 6 and 8 are disabled.
		if (ttj.GetComponent<Joint2D>())
			ttj.GetComponent<Joint2D>().enabled = false;
		else
		{
			m_ragdoll.GetPartByType(6).gameObject.GetComponent<Joint2D>().enabled = false;
			m_ragdoll.GetPartByType(8).gameObject.GetComponent<Joint2D>().enabled = false;
		}

		// The blood prefab appears at the main body, then SpawnBlood keeps spraying from parts 6
		// and 8.
		GameObject blood = GameObject.Instantiate(m_bloodPref);
		blood.transform.position = m_mainBody.transform.position;

		m_leftHook.GetComponent<Rigidbody2D>().isKinematic = false;
		m_rightHook.GetComponent<Rigidbody2D>().isKinematic = false;

		StartCoroutine(SpawnBlood());

		// Slow motion lasts for ResetTime's 0.2 s wait, after which speed returns to 1.
		Game.instance.SetSpeed(0.25f);

		StartCoroutine(ResetTime());
	}

	IEnumerator ResetTime()
	{
		yield return new WaitForSeconds(0.2f);
		Game.instance.SetSpeed(1);

		yield return new WaitForSeconds(0.5f);
		// The title appears 0.5 s after speed is restored, at the world origin.
		GameObject word = GameObject.Instantiate(m_word);
		word.transform.position = Vector3.zero;
		FatalityName.instance.PlayFatalityName(12);
        FatalitySound.PlayFatalitySound(FatalitySoundType.MACEALITY_TEXT, null, 1, true, 1);
    }

	IEnumerator SpawnBlood()
	{
		int countBlood = 0;
		// The counter is incremented before spawning, so the loop runs 31 frames with six drops
		// each: 186 calls, alternating between parts 6 and 8.
		while (countBlood <= 30)
		{
			countBlood++;

			SpawnOneBlood(m_body0.GetPosition());
			SpawnOneBlood(m_body2.GetPosition());

			SpawnOneBlood(m_body0.GetPosition());
			SpawnOneBlood(m_body2.GetPosition());

			SpawnOneBlood(m_body0.GetPosition());
			SpawnOneBlood(m_body2.GetPosition());

			yield return null;
		}
	}

	private void SpawnOneBlood(Vector3 _pos)
	{
		// The integer range gives 1 to 99. Values 51 to 99 (49 of 99) aim the drop upward and the
		// rest downward, always toward -x.
		int dir = Random.Range(1, 100);
		Vector3 para = new Vector3(-1, 0, 0);

		if (dir > 50)
			para.y = 0.5f;
		else
			para.y = -0.5f;

		Vector3 pos = _pos;

		// The spawn point is jittered by up to 0.2 in x and y.
		pos.x += Random.Range(-0.2f, 0.2f);
		pos.y += Random.Range(-0.2f, 0.2f);
		m_bloodManager.SpawnAllBlood(null, pos, para, 1, true, true);
	}

	public void HookTouchBody(GameObject _hook, GameObject _body)
	{
		// Contacts after the second are ignored. The counter goes up once per accepted call, not
		// once per distinct hook.
		if (m_hookOnBody == 2)
			return;

		m_hookOnBody++;

		// The hook stops dead and becomes kinematic so it stays where it hit.
		_hook.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		_hook.GetComponent<Rigidbody2D>().angularVelocity = 0;
		_hook.GetComponent<Rigidbody2D>().isKinematic = true;

		FatalitySound.PlayFatalitySound(FatalitySoundType.MACEALITY_ATTACH, m_ragdoll.audioSourceMain, 1, true, 1);

		// Compared against the stored hooks, so the sensor's own object must be the hook for the
		// contact to be recognised.
		if (_hook == m_leftHook)
        {
            m_leftBody = _body;
            StartCoroutine(FreezChain(m_leftChain));
        }			

        if (_hook == m_rightHook)
        {
            m_rightBody = _body;
            StartCoroutine(FreezChain(m_rightChain));
        }			

		if (m_hookOnBody == 2)
			StartCoroutine(StartMoveBack());
	}

	IEnumerator FreezChain(GameObject _chain)
	{
		// After 0.01 s, the chain's child named last is stopped and made kinematic, pinning the
		// chain's end.
		yield return new WaitForSeconds(0.01f);
		_chain.transform.Find("last").gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		_chain.transform.Find("last").gameObject.GetComponent<Rigidbody2D>().angularVelocity = 0;
		_chain.transform.Find("last").gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
	}

	void OnDestroy()
	{
         // Stops any pending steps, then asks the DecalManager to destroy its blood.
         StopAllCoroutines();
        m_bloodManager.DestroyAllBlood();
	}
}
