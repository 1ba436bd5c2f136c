/*
 * Runs a finishing sequence that starts when a torso part of the ragdoll enters this object's
 * trigger. The torso's velocity is damped until it nearly stops, then two sheep are placed just
 * off-screen on either side and run toward it. When the left sheep nears the torso, the game slows
 * briefly and both sheep tilt. When the sheep come within 2.1 units of each other they explode,
 * break the ragdoll apart and fling the three torso parts, and the fatality text follows two
 * seconds later. Update runs these steps in a fixed order each frame, and flags hand control from
 * one step to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sheepality : MonoBehaviour
{
	[SerializeField]
	GameObject m_textPref = null;
	[SerializeField]
	GameObject m_sheepL = null;
	[SerializeField]
	GameObject m_sheepR = null;
	[SerializeField]
	float m_speed = 1f;
	[SerializeField]
	GameObject m_boom = null;
	[SerializeField]
	GameObject m_explotion = null;

	Ragdoll m_ragdoll;
	RagdollPart m_part0;
	RagdollPart m_part1;
	RagdollPart m_part2;
	/// <summary>
	/// Final tilt in degrees: the left sheep ends at +5 and the right sheep at −5.
	/// </summary>
	int m_targetAngle = 5;
	bool m_ragdollOnFloor;
	bool m_ragdollStopped;
	bool m_sheepRun;
	bool m_hit;
	bool m_changeAngle;
	bool m_exploded;
	FatalityText m_text;


	// Use this for initialization
	void Start()
	{
		m_ragdoll = Game.instance.GetRagdoll();
		m_part0 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
		m_part1 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_1);
		m_part2 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_2);

		transform.position = Vector3.zero;

		m_text = new FatalityText(m_textPref);
		m_text.startPos = new Vector3(0f, 7f, 0f);
		m_text.endPoint = new Vector3(0f, 1f, 0f);
    }

    // Update is called once per frame
    void Update()
	{
		UpdateRagdollOnFloor();
		UpdateRun();
		UdpateHit();
		UpdateBoom();

		m_text.Update();
	}

	/// <summary>
	/// Makes the bleat play only once, the first time the sheep come within 12 units of each other.
	/// </summary>
	bool mee;
    void UpdateBoom()
    {
        if(!m_exploded)
        {
            float dis = Vector3.Distance(m_sheepR.transform.position, m_sheepL.transform.position);
            if(dis < 12 && !mee)
            {
                mee = true;
                SoundManager.PlaySoundWeapon(m_sheepR.transform.Find("audioSource").GetComponent<AudioSource>(), WeaponSoundType.M_SHEEPALITY_MEE, 1f, true, true);
            }
            if(dis < 2.1f)
            {
                Boom();
            }
        }
    }

    void Boom()
    {
        m_exploded = true;

        // The explosion is placed one unit along the left sheep's local x axis, and four explosion
        // copies are scattered ±0.5 around it.
        m_boom.transform.position = m_sheepL.transform.TransformPoint(new Vector3(1f, 0f, 0f));
        m_boom.SetActive(true);

        for(int i = 0; i < 4; ++i)
        {
            GameObject explotion = Instantiate(m_explotion);
            explotion.transform.localScale = new Vector3(1f, 1f, 1f);
            BaseWeapon.SetLayerRecursively(explotion, "fatality");

            explotion.transform.position = m_boom.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0f, 0f);
        }

        m_sheepL.SetActive(false);
        m_sheepR.SetActive(false);

        StartCoroutine(ShowText());

        Game.instance.GetRagdoll().BreakApart();

        // Each torso part gets an impulse of magnitude 2, aimed within 45° of straight up, plus a
        // random torque of up to ±20.
        float force = 2f;

        m_part0.SetImpuls(Quaternion.Euler(0f, 0f, Random.Range(-45, 45)) * Vector3.up * force);
        m_part1.SetImpuls(Quaternion.Euler(0f, 0f, Random.Range(-45, 45)) * Vector3.up * force);
        m_part2.SetImpuls(Quaternion.Euler(0f, 0f, Random.Range(-45, 45)) * Vector3.up * force);

        m_part0.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-20f, 20f));
        m_part1.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-20f, 20f));
        m_part2.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-20f, 20f));
    }

    void UdpateHit()
	{
		// The hit check waits until a torso part has reached the trigger.
		if(!m_ragdollOnFloor)
		{
			return;
		}

		if (!m_hit && Vector3.Distance(m_part0.transform.position, m_sheepL.transform.position) < 2f)
		{
			m_hit = true;
			m_changeAngle = true;
            m_sheepL.GetComponentInChildren<Animator>().SetTrigger("hit");
            m_sheepR.GetComponentInChildren<Animator>().SetTrigger("hit");
            Game.instance.SetSpeed(0.25f);

            StartCoroutine(ReturnTime(0.75f));
		}

		if (m_changeAngle)
		{
			// Both sheep rotate at 10 × m_targetAngle, which is 50° per second, so the tilt takes
			// about 0.1 s before it snaps to exactly ±5°.
			m_sheepL.transform.eulerAngles += new Vector3(0f, 0f, m_targetAngle * Time.deltaTime * 10);
			m_sheepR.transform.eulerAngles += new Vector3(0f, 0f, -m_targetAngle * Time.deltaTime * 10);

			if (m_sheepL.transform.eulerAngles.z >= m_targetAngle)
			{
				m_sheepL.transform.eulerAngles = new Vector3(0f, 0f, m_targetAngle);
				m_sheepR.transform.eulerAngles = new Vector3(0f, 0f, -m_targetAngle);
				m_changeAngle = false;
            }
		}
	}

	void PlaceSheeps()
	{
		Vector3 pos = m_part0.transform.position;

		Vector3 pos2 = Vector3.zero;
		Vector3 pos3 = Vector3.zero;
		// Each sheep starts one unit beyond the camera's left or right edge, at torso height plus
		// 0.4.
		pos2.x = Camera.main.ViewportToWorldPoint(Vector3.zero).x - 1f;
		pos3.x = Camera.main.ViewportToWorldPoint(Vector3.one).x + 1f;

		pos2.y = m_part0.GetPosition().y + 0.4f;
		pos3.y = m_part0.GetPosition().y + 0.4f;

		// The nearer sheep is moved out so both start equally far from the torso and arrive
		// together. With the torso at x = 2 and the edges at −11 and 11, the distances are 13 and
		// 9, so the right sheep moves to 2 + 13 = 15.
		if (pos.x - pos2.x > pos3.x - pos.x)
		{
			pos3.x = pos.x + (pos.x - pos2.x);
		}
		else
		{
			pos2.x = pos.x - (pos3.x - pos.x);
		}

		m_sheepL.transform.position = pos2;
		m_sheepR.transform.position = pos3;

        SoundManager.PlaySoundWeapon(m_sheepR.transform.Find("audioSource").GetComponent<AudioSource>(), WeaponSoundType.M_SHEEPALITY_RUN, 1f, true, true);
        SoundManager.PlaySoundWeapon(m_sheepL.transform.Find("audioSource").GetComponent<AudioSource>(), WeaponSoundType.M_SHEEPALITY_RUN, 1f, true, true);
    }

	void UpdateRagdollOnFloor()
	{
		// Cuts the torso's speed by 10% each frame, so the effect depends on frame rate. Once the
		// speed falls to 0.2 or less, the sheep run starts and this damping stops. Starting from 2
		// units per second, that takes 22 frames, since 0.9^22 ≈ 0.098.
		if (m_ragdollOnFloor && !m_ragdollStopped)
		{
			Vector3 speed = m_part0.rigidbody.velocity;
			speed *= 0.9f;
			m_part0.rigidbody.velocity = speed;

			if(speed.magnitude <= 0.2f)
			{
				m_ragdollStopped = true;
                m_sheepRun = true;
                PlaceSheeps();
            }
		}
	}

	void UpdateRun()
	{
		if (m_sheepRun)
		{
			// Each sheep moves along its local right axis multiplied by localScale.x, so a sheep
			// with a negative x scale runs the other way, at m_speed units per second.
			m_sheepR.transform.position += m_sheepR.transform.right * m_sheepR.transform.localScale.x * m_speed * Time.deltaTime;
			m_sheepL.transform.position += m_sheepL.transform.right * m_sheepL.transform.localScale.x * m_speed * Time.deltaTime;
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Only torso part types T_BODY_0 to T_BODY_2 mark the ragdoll as landed; all other Player
		// parts are ignored.
		if (collision.tag == "Player")
		{
			if(collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_0 ||
				collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_1 ||
				collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_2)
			{
				m_ragdollOnFloor = true;
            }
		}
	}

    IEnumerator ReturnTime(float timeOffset)
    {
        yield return new WaitForSeconds(timeOffset);
        Game.instance.SetSpeed(1f);
    }

	IEnumerator ShowText()
	{
		yield return new WaitForSeconds(2f);
        m_text.Create();
        FatalityName.instance.PlayFatalityName(68);
    }

    void OnDestroy()
    {
        m_text.Destroy();
        StopAllCoroutines();
    }
}
