/*
 * Moves a box's eye toward a randomly chosen target and re-picks the target every 3 or 4 seconds.
 * The candidates are the fake target, the ragdoll parts set by HM_Box during play, the current
 * weapon, the formation objects and any static extra targets. Each frame the eye steps toward the
 * target, tilts by half its angle from +x and stays within a fixed radius of its parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class HM_Box_eye : MonoBehaviour
{
	private const int EYE_NORMAL = 0;
	private const int EYE_SMALL = 1;
	private const int EYE_BIG = 2;

	private float m_speed = 0.6f;

	private Transform m_target;
	private Transform m_fakeTarget;
	/// <summary>
	/// Static, so targets added through AddTarget are shared by every eye, and ResetRagdollParts on
	/// any eye clears them for all.
	/// </summary>
	private static List <Transform> m_additionalTargets = new List <Transform> ();
	private List <RagdollPart> m_ragdollParts = new List<RagdollPart> ();
	private bool m_useRagdollParts;
	private float m_currWatchTime;
	private float m_distance = 0.12f;
	private Animator m_anim;
	private Ragdoll tmpRag;


	// Use this for initialization
	void Start ()
	{
		m_fakeTarget = transform.parent.Find ("fake_target");
		m_fakeTarget.transform.localPosition = new Vector3 (0f, 0f, 0);

		m_anim = transform.Find ("h_cube_eye").GetComponent <Animator> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Starts at 0, so the first frame picks a target.
		m_currWatchTime -= Time.deltaTime;

		if (m_currWatchTime < 0)
		{
			SelectNewTarget ();
		}

		if (m_target)
		{
			HandyFunctions.DrawCircle (m_target.transform.position, 0.2f, 15, Color.red);

			Vector3 dir = m_target.position - transform.position;
			Vector3 trueSpeed = dir.normalized * m_speed * Time.deltaTime;
			float dist = dir.magnitude;
			// Caps the step at the remaining distance so the eye doesn't overshoot; at speed 0.6
			// and 0.02 s per frame, each step is 0.012.
			if (trueSpeed.magnitude > dir.magnitude)
			{
				trueSpeed = dir;
			}

			transform.position += trueSpeed;

			float angle = HandyFunctions.AngleBetweenVector (transform.localPosition, new Vector2 (1f, 0));
			transform.eulerAngles = new Vector3 (0, 0, angle * 0.5f);

			// Keeps the eye within m_distance of its parent, however far away the target is.
			if (transform.localPosition.magnitude > m_distance)
			{
				transform.localPosition = transform.localPosition.normalized * m_distance;
			}

		}
	}

	public void SetRagrollParts (Ragdoll ragdoll)
	{
		tmpRag = ragdoll;
		m_ragdollParts.Clear ();
		m_ragdollParts.AddRange (ragdoll.allPart);
		m_useRagdollParts = true;
	}

	public void ResetRagdollParts ()
	{
		m_useRagdollParts = false;
		m_ragdollParts.Clear ();
		m_additionalTargets.Clear ();
	}

	private void SelectNewTarget ()
	{
		List <Transform> mayFly = new List <Transform> ();

		mayFly.Add (m_fakeTarget);

		if (m_useRagdollParts)
		{
			foreach (RagdollPart rp in m_ragdollParts)
			{
				if (rp != null)
				{
					mayFly.Add (rp.transform);
				}
			}
		}

		GameObject weapon = GameObject.Find ("HM_WeaponCreater").GetComponent <HM_WeaponCreater> ().currentWeapon;
		if (weapon)
		{
			mayFly.Add (weapon.transform);
		}

		List <GameObject> objs = GameObject.Find ("HM_WeaponFormation").GetComponent <HM_WeaponFormation> ().objs;

		foreach (GameObject obj in objs)
		{
			if (obj != null)
			{
				mayFly.Add (obj.transform);
			}
		}

		foreach (Transform t in m_additionalTargets)
		{
			mayFly.Add (t);
		}

		// Integer Random.Range excludes its max, so the index covers every candidate, the watch
		// time is 3 or 4, and coint is 0 or 1, which gives a half chance of "need_big" for targets
		// closer than 4.
		int targetIndex = Random.Range (0, mayFly.Count);
		m_target = mayFly [targetIndex];
		m_currWatchTime = Random.Range (3, 5);

		float dist = Vector3.Distance (m_target.transform.position, transform.position);
		int coint = Random.Range (0, 2);

		if (coint == 1 && dist < 4)
		{
			m_anim.SetTrigger ("need_big");
		}

	}

	public static void AddTarget (Transform t)
	{
		if (m_additionalTargets != null)
		{
			m_additionalTargets.Add (t);
		}
	}

	public static void RemoveTarget (Transform t)
	{
		if (m_additionalTargets != null)
		{
			m_additionalTargets.Remove (t);
		}
	}

}
