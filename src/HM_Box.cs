/*
 * Turns a box into a destructible ragdoll part that shows its health, takes damage alongside the
 * ragdoll during play and pays out money when destroyed. Update drives everything: it refreshes
 * the progress rings, and on a switch of Game.state to "build" it waits a few frames, then heals
 * the box and strips joints and extra children. On a switch to "play" it registers the part with
 * the current ragdoll and the eye. Health drops are grouped into one report to DamagesManager. At
 * zero health it records the box as destroyed in the save data, spawns a money pickup and removes
 * itself. Overlapping boxes of different types are slowly pushed apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class HM_Box : MonoBehaviour
{
	/// <summary>
	/// Reward per box type, picked in Start from m_partType; a type with no case keeps the default
	/// of 100.
	/// </summary>
	public const int MONEY_BOX_1 = 100;
	public const int MONEY_BOX_2 = 150;
	public const int MONEY_BOX_3 = 200;
	public const int MONEY_BOX_4 = 250;

	public GameObject m_boxMoney_prefab;
	public GameObject m_popFX;
	public float m_maxHealth = 500;
	private int m_money = 100;
	public int m_partType = RagdollPart.T_BOX_1;

	private Ragdoll m_ragdoll;
	private RagdollPart m_part;
	private CircleProgressor m_progressor;
	/// <summary>
	/// Last Game.state this box has fully handled; while the build delay counts down it stays
	/// behind, so the transition code runs again each frame.
	/// </summary>
	private string m_gameState = "none";

	private bool m_inDamage = false;
	private float m_lastHealth = 0;
	private float m_damageDelay = 0;
	private float m_damageAtStart;
	/// <summary>
	/// Children present at Start; on return to build, any other child is destroyed, such as a
	/// dagger that parented itself to this part when it hit.
	/// </summary>
	private List<Transform> m_originalChilds = new List<Transform>();

	/// <summary>
	/// Seconds between overlap scans, and seconds an overlap must last before pushing starts.
	/// </summary>
	private float m_boxesIntersectionTime = 1f;
	private float m_timeToPushBoxes = 1f;
	private float m_curretBoxesIntersectionTime = 0;
	private float m_currentTimeToPushBoxes = 0;

	private HM_Box m_intersectedBox = null;

	private bool m_inDelay = false;
	private int m_delay = 0;

	HM_Box_eye m_eye;


	// Use this for initialization
	void Start ()
	{
		m_part = GetComponent<RagdollPart> ();
		m_part.Init (m_maxHealth, m_partType);
		// Types 1–3 show health on one ring; type 4 uses four rings, set up in the switch below.
		if (m_partType != RagdollPart.T_BOX_4)
		{
			m_progressor = transform.Find ("circle_progressor").GetComponent <CircleProgressor> ();
			m_progressor.SetLayer ("Ragdoll", 8);
		}
		
		switch (m_partType)
		{
		case RagdollPart.T_BOX_1 : m_money = MONEY_BOX_1;
			break;
		case RagdollPart.T_BOX_2 : m_money = MONEY_BOX_2;
			break;
		case RagdollPart.T_BOX_3 : m_money = MONEY_BOX_3;
			break;
		case RagdollPart.T_BOX_4 :

			{
				
				transform.Find ("circle_progressor_1").GetComponent <CircleProgressor> ().SetLayer ("Ragdoll", 8);
				transform.Find ("circle_progressor_2").GetComponent <CircleProgressor> ().SetLayer ("Ragdoll", 8);
				transform.Find ("circle_progressor_3").GetComponent <CircleProgressor> ().SetLayer ("Ragdoll", 8);
				transform.Find ("circle_progressor_4").GetComponent <CircleProgressor> ().SetLayer ("Ragdoll", 8);
				m_money = MONEY_BOX_4;
			}
			break;

		}

		// Baseline that Update compares against to detect health drops.
		m_lastHealth = m_part.GetCurrHealth ();

		for (int i = 0; i < transform.childCount; i ++)
		{
			m_originalChilds.Add (transform.GetChild (i));
		}

		m_eye = transform.Find ("art/h_cube_eye").GetComponent<HM_Box_eye> ();
		
	}

	/// <summary>
	/// Raises any fraction strictly between 0 and 0.15 to 0.15: 0.05 gives 0.15, 0.3 stays 0.3, and
	/// 0 or negative values pass through unchanged.
	/// </summary>
	private float CheckPrc (float prc)
	{
		float result = prc;

		if (result > 0f && result < 0.15f)
		{
			result = 0.15f;
		}

		return result;
	}

	void Update ()
	{

		if (m_partType != RagdollPart.T_BOX_4)
		{
			m_progressor.SetVals ((int)m_part.m_health, (int)m_part.GetMaxHealth ());
		}
		else
		{
			// Type 4 shows each damage category's share on its own ring, and finds each ring by
			// name every frame.
			transform.Find ("circle_progressor_1").GetComponent <CircleProgressor> ().SetVals (CheckPrc (m_part.GetHMBox4ElementalDamagePrc ()));
			transform.Find ("circle_progressor_2").GetComponent <CircleProgressor> ().SetVals (CheckPrc (m_part.GetHMBox4ExplotionDamage ()));
			transform.Find ("circle_progressor_3").GetComponent <CircleProgressor> ().SetVals (CheckPrc (m_part.GetHMBox4MeleeDamage ()));
			transform.Find ("circle_progressor_4").GetComponent <CircleProgressor> ().SetVals (CheckPrc (m_part.GetHMBox4FiregunDamage ()));
		}

		if (m_gameState != Game.state)
		{
			if (Game.state == "build")
			{
				// The first build frame sets the count to 5 and decrements it at once, so the
				// reset below fires on the sixth frame (4, 3, 2, 1, 0, -1).
				if (!m_inDelay)
				{
					m_inDelay = true;
					m_delay = 5;
				}

				m_delay --;
				if (m_delay < 0)
				{
					m_inDelay = false;
					m_gameState = Game.state;
					gameObject.layer = LayerMask.NameToLayer ("flying_axe");
					m_part.Heal ();
					// Re-reading health after the heal makes later damage count from full health
					// and not from the old lower value.
					m_lastHealth = m_part.GetCurrHealth ();
					RemoveAllJoints ();

					for (int i = 0; i < transform.childCount; i ++)
					{
						Transform child = transform.GetChild (i);
						
						if (!m_originalChilds.Contains (child))
						{
							// Unparenting removes the child from childCount at once, while Destroy
							// only takes effect at the end of the frame; i-- then re-checks the
							// index the next child moved into.
							child.parent = null;
							GameObject.Destroy (child.gameObject);
							i --;
						}
					}
				}


				// These resets sit outside the delay check, so they repeat on each of the delayed
				// frames.
				m_eye.ResetRagdollParts ();
				m_part.ResetBulletAndBladeBamageLvl ();
				m_part.ResetDamageLevel ();
			}
			else if (Game.state == "play")
			{
				// Entering play adds the box to the current ragdoll as an external part and points
				// the eye at that ragdoll's parts.
				m_gameState = Game.state;
				m_ragdoll = Game.instance.GetRagdoll ();
				m_ragdoll.AddExternalPart (m_part);
				m_part.SetRagdoll (m_ragdoll);
				m_eye.SetRagrollParts (m_ragdoll);
				gameObject.layer = LayerMask.NameToLayer ("hide_weapon");
				m_part.ResetDamgeTypes ();
				m_inDamage = false;
			}
		}

		// The first drop records the starting health, and each further drop restarts a 0.1 s
		// timer; when the timer runs out, the total is reported once. For example, 500→480→450
		// within 0.1 s reports 50.
		if (m_lastHealth > m_part.GetCurrHealth ())
		{
			if (!m_inDamage)
			{
				m_damageAtStart = m_lastHealth;
			}
			m_lastHealth = m_part.GetCurrHealth ();
			m_inDamage = true;
			m_damageDelay = 0.1f;
		}

		if (m_inDamage)
		{
			m_damageDelay -= Time.deltaTime;

			if (m_damageDelay < 0)
			{
				m_inDamage = false;
				GameObject.Find ("DamagesManager").GetComponent <DamagesManager> ().AddDamage (transform.position, m_damageAtStart - m_part.GetCurrHealth ());
			}
		}

		if (m_part.GetCurrHealth () <= 0)
		{

			switch (m_partType)
			{
			case RagdollPart.T_BOX_1 :	GameSave.gameData.m_box1Destroyed = true;
				break;
			case RagdollPart.T_BOX_2 : GameSave.gameData.m_box2Destroyed = true;
				break;
			case RagdollPart.T_BOX_3 : GameSave.gameData.m_box3Destroyed = true;
				break;
			case RagdollPart.T_BOX_4 : GameSave.gameData.m_box4Destroyed = true;
				break;
			}

			// The payout spot is offset from the box and clamped to x in [-8, 8] and y in [-3.13,
			// 3.13]; a box at x 7.8 gives 8.475, which is clamped to 8.
			Vector3 pos = new Vector3 (transform.position.x + 0.675f, transform.position.y + 0.9f, transform.position.z);

			if (pos.x > 8f)
			{
				pos.x = 8f;
			}
			else if (pos.x < -8f)
			{
				pos.x = -8f;
			}

			if (pos.y > 3.13f)
			{
				pos.y = 3.13f;
			}
			else if (pos.y < -3.13f)
			{
				pos.y = -3.13f;
			}
			
			BoxMoney boxMoney = GameObject.Instantiate (m_boxMoney_prefab, pos, new Quaternion (), null).GetComponent <BoxMoney> ();
			boxMoney.Init (m_money);
			// The same amount goes to the spawned BoxMoney and straight into the player's dollars.
			PlayerMoney.IncDollars (m_money, true);
			GameObject.Instantiate (m_popFX, transform.position, new Quaternion (), null);

			m_ragdoll.RemoveExternalPart (m_part);
			if (m_part.IsInBurn ())
			{
				m_part.StopBurn ();
			}

			// The audio source is detached before the box is destroyed, so the pop sound isn't
			// destroyed with it; its DestroyAfterTime component is then enabled.
			Transform sound = transform.Find ("audioSource");

			sound.parent = null;

			SoundManager.PlayBoxPop (sound.GetComponent <AudioSource> (), 0.6f);
			sound.GetComponent <DestroyAfterTime> ().enabled = true;

			GameObject.Destroy (gameObject);

		}

		CheckBoxIntersection ();
	}

	/// <summary>
	/// Compares axis-aligned collider bounds rather than the polygon outlines, so two rotated boxes
	/// can count as overlapping even when their shapes don't touch.
	/// </summary>
	private bool IsIntersect (HM_Box anotherBox)
	{
		return GetCollider ().bounds.Intersects (anotherBox.GetCollider ().bounds);
	}

	/// <summary>
	/// With no partner, it scans once per m_boxesIntersectionTime for a box of a different type
	/// whose bounds overlap; boxes of the same type, including this one, are skipped, and the last
	/// match wins. With a partner, it waits m_timeToPushBoxes and then, every frame, pushes both
	/// boxes 0.05 apart along the line between their centres until they stop overlapping.
	/// </summary>
	private void CheckBoxIntersection ()
	{
		if (m_intersectedBox == null)
		{
			m_curretBoxesIntersectionTime += Time.deltaTime;

			if (m_curretBoxesIntersectionTime >= m_boxesIntersectionTime)
			{
				m_curretBoxesIntersectionTime = 0;

				for (int i = 0; i < Game.instance.hmBoxes.Count; i ++)
				{
					if (Game.instance.hmBoxes [i] == null)
					{
						continue;
					}

					HM_Box hmBox = Game.instance.hmBoxes [i].GetComponent <HM_Box> ();

					if (hmBox.m_partType != m_partType)
					{
						if (IsIntersect (hmBox))
						{
							m_intersectedBox = hmBox;
							m_currentTimeToPushBoxes = 0;
						}
					}
				}
			}
		}
		else
		{
			m_currentTimeToPushBoxes += Time.deltaTime;

			if (m_currentTimeToPushBoxes >= m_timeToPushBoxes)
			{
				transform.position += (transform.position - m_intersectedBox.transform.position).normalized * 0.05f;
				// The direction here uses this box's position after it has already moved.
				m_intersectedBox.transform.position += (m_intersectedBox.transform.position - transform.position).normalized * 0.05f;

				if (!IsIntersect (m_intersectedBox))
				{
					m_curretBoxesIntersectionTime = 0;
					m_currentTimeToPushBoxes = 0;
					m_intersectedBox = null;
				}
			}
		}
	}



	public PolygonCollider2D GetCollider ()
	{
		return GetComponent <PolygonCollider2D> ();
	}

	public void AddForce (Vector2 force)
	{
		GetComponent <Rigidbody2D> ().AddForce (force, ForceMode2D.Impulse);
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the joints still exist for the rest of this
	/// Update.
	/// </summary>
	protected void RemoveAllJoints()
	{
		Joint2D[] joints = GetComponents <Joint2D>();
		for (int ii = 0; ii < joints.Length; ii ++)
		{
			GameObject.Destroy (joints [ii]);
		}
	}
}
