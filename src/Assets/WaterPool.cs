/*
 * A water weapon that keeps a school of Fish objects and tracks the ragdoll parts touching its
 * trigger. In play mode, trigger enter and stay events record "Player"-tagged parts in
 * m_arrPartOnWater and order every fish to attack, and when the last part leaves the attacks stop.
 * AttackRagdoll and the force, drag and splash helpers are public entry points for damage,
 * buoyancy and effects. Building mode clears the tracked parts and blacklist, resets counters and
 * stops the fish. The outline methods move the water child between the outline object and the
 * pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WaterPool : BaseWeapon
{
	[SerializeField] private GameObject m_fishPref = null;
	[Space(10)][SerializeField] private int m_fishCount = 5;
	[SerializeField] private GameObject m_splash = null;

	private int m_currentAttackPart;

	// для устранения первого двойного входа и выхода из центра
	private List<GameObject> m_arrPartOnWater = new List<GameObject>();
	private DecalManager m_bloodManager;

	private List<GameObject> m_arrFish = new List<GameObject>();
	private float m_fishAttackDelay;
	private Water m_water;

	private int m_fishOnRagdoll;

	private float m_curBloodDamage;
	private List<GameObject> m_arrGoblins = new List<GameObject>();
	private ParticleSystem m_lighting;
	private bool m_isSelected;

	public const float HAND_MODE_SIZE = 20f;

	private bool m_inited;

	private List<GameObject> m_blackList = new List<GameObject>();
	private bool m_canAddParts = false;

	private int m_damageFullBlood = 500;

	protected override void Start()
	{
		Init ();
	}

	public void Init()
	{
		// Init can be reached through Start or through an earlier outside call; m_inited makes
		// whichever comes first do the setup, so base.Start runs only once.
		if (m_inited)
			return;
		
		m_inited = true;

		base.Start ();

		// Children are found by name: "water" and "Camera" are turned off and "water(mobile)" is
		// turned on, so m_water and m_lighting both come from the mobile object.
		m_lighting = transform.Find ("water(mobile)").Find("lighting").gameObject.GetComponent<ParticleSystem> ();
		transform.Find ("water").gameObject.SetActive (false);
		m_water = transform.Find("water(mobile)").gameObject.GetComponent<Water>();
		transform.Find("Camera").gameObject.SetActive(false);
		transform.Find ("water(mobile)").gameObject.SetActive (true);
		m_objForOutline.transform.Find ("mobileOutline").gameObject.SetActive (true);

		// Game mode 5 gives the water HAND_MODE_SIZE (20) instead of 2.7, and further down the
		// same mode raises m_damageFullBlood from 500 to 4000.
		if (GameMode.GetGameMode() == 5)
		{
			m_water.Init(HAND_MODE_SIZE);
		} 
		else 
		{
			m_water.Init(2.7f);
		}

		m_lighting.Stop ();

		// Copied once here, so later changes to m_attackDelay do not reach fishAttackDelay.
		m_fishAttackDelay = m_attackDelay;

		m_bloodManager = GameObject.Find ("DecalManager").GetComponent<DecalManager> ();

		if (GameMode.GetGameMode () != 5) {
			m_damageFullBlood = 500;
		} else {
			m_damageFullBlood = 4000;
		}
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		// Level 1 rebuilds the school at the current m_fishCount, and level 2 first sets the count
		// to 10; any other level leaves the fish as they are.
		switch (m_lvl) {
		case 1:
			DestroyFish ();
			CreateFish ();
			break;
		case 2:
			m_fishCount = 10;
			DestroyFish ();
			CreateFish ();
			break;
		}
	}

	protected override void Update()
	{
		base.Update ();

		UpdateWater ();
		UpdateSelected ();

		// achievements
		Achievement69.Progress(AmmoPrc());
	}

	private void UpdateSelected()
	{
		// While selected, the outline is shown again every frame, as long as an Outline instance
		// exists.
		if (m_isSelected && Outline.instance != null)
			Outline.instance.Show(gameObject, false);
	}

	private void CreateFish()
	{
		// Each new fish gets its loop index, which also sets its render offset, and is parented to
		// the pool.
		for (int i = 0; i < m_fishCount; i++)
		{
			m_arrFish.Add (Instantiate (m_fishPref));
			m_arrFish [m_arrFish.Count - 1].GetComponent<Fish> ().index = i;
			m_arrFish [m_arrFish.Count - 1].GetComponent<Fish> ().SetRenderOffset (string.Empty, i, true);
			m_arrFish [m_arrFish.Count - 1].transform.parent = transform;
		}
	}

	public void AddFish(GameObject fish)
	{
		// Duplicates are ignored. A new fish's index is its position in m_arrFish, so a sixth fish
		// added to five gets 5. RemoveFish does not renumber the fish that remain.
		if (!m_arrFish.Contains(fish))
		{
			m_arrFish.Add (fish);
			int index = m_arrFish.Count - 1;
			m_arrFish [m_arrFish.Count - 1].GetComponent<Fish> ().index = index;
			m_arrFish [m_arrFish.Count - 1].GetComponent<Fish> ().SetRenderOffset (string.Empty, index, true);
		}
	}

	public void RemoveFish(GameObject fish)
	{
		m_arrFish.Remove (fish);
	}

	public void RemoveAllFish()
	{
		// Only tells each fish that it left the water; the list itself is kept.
		for (int i = 0; i < m_arrFish.Count; i++)
			m_arrFish [i].GetComponent<Fish>().SetInWater (false);
	}

	public void AddGoblin(GameObject goblin)
	{
		if (!m_arrGoblins.Contains(goblin))
			m_arrGoblins.Add (goblin);
	}

	public void RemoveGoblin(GameObject goblin)
	{
		m_arrGoblins.Remove (goblin);
	}

	public void RemoveAllGoblins()
	{
		// As with the fish, each goblin is told it left the water, but the list is not emptied.
		for (int i = 0; i < m_arrGoblins.Count; i++)
			m_arrGoblins [i].GetComponent<Goblin> ().SetInWater (false);
	}

	private void DestroyFish()
	{
		// Every instance is destroyed before the list is cleared, so a rebuild through InitLevel
		// does not leave the old fish in the scene.
		for (int i = 0; i < m_arrFish.Count; ++i)
		{
			Destroy (m_arrFish [i]);
			m_arrFish [i] = null;
		}
		m_arrFish.Clear ();
	}

	void OnDestroy()
	{
		DestroyFish ();
	}

	public void CanAddParts()
	{
		// play mode
		m_canAddParts = true;
	}

	public override void PlayMode()
	{
		base.PlayMode ();

		// play mode
		m_canAddParts = true;

		// Max ammo is the fish count times the first fish's ammo; for example, 5 fish with 3 each
		// gives 15. An empty fish list throws here.
		m_maxAmmo = m_arrFish.Count * m_arrFish [0].GetComponent<Fish> ().ammo;
		m_ammo = m_maxAmmo;

		for (int i = 0; i < m_arrFish.Count; ++i) {
			m_arrFish [i].GetComponent<Fish> ().PlayMode ();
		}
	}

	public override void BuildingMode()
	{
		// play mode
		m_canAddParts = false;

		base.BuildingMode ();

		StopAttack ();

		m_arrPartOnWater.Clear ();

		m_blackList.Clear ();

		for (int i = 0; i < m_arrFish.Count; ++i) {
			m_arrFish [i].GetComponent<Fish> ().BuildingMode ();
		}

		// The counters and the lighting return to their starting state for the next play session.
		m_curBloodDamage = 0;
		m_fishOnRagdoll = 0;

		m_lighting.Stop ();
	}

	/// <summary>
	/// Unity calls this repeatedly while a collider stays inside, so the fish are ordered to attack
	/// again for as long as a part remains in the water.
	/// </summary>
	void OnTriggerStay2D(Collider2D _collider)
	{
        // play mode
        if (m_canAddParts)
            AddRagdollPartAndAttack(_collider);

	}

	override protected void OnTriggerEnter2D(Collider2D _collider)
	{
        // play mode
        if (m_canAddParts)
        {
            // Base handling runs first, and then the part is tracked the same way as in
            // OnTriggerStay2D.
            base.OnTriggerEnter2D(_collider);
            AddRagdollPartAndAttack(_collider);
        }
    }

	private void AddRagdollPartAndAttack(Collider2D _collider)
	{
        // play mode
        if (_collider.gameObject.tag == "Player") 
		{
			// Blacklisted parts are ignored until they exit. A part is stored only once, but every
			// call still orders all the fish to attack.
			if (m_blackList.IndexOf (_collider.gameObject) >= 0)
				return;

			if (!m_arrPartOnWater.Contains (_collider.gameObject)) 
				m_arrPartOnWater.Add (_collider.gameObject);
			
			AttackRagdoll ();
			SetGravity (_collider.gameObject.GetComponent<RagdollPart> (), true);            
		}
	}

	void OnTriggerExit2D(Collider2D _collider)
	{
        // play mode
        if (_collider.gameObject.tag == "Player") {
			// Exit is not gated by m_canAddParts, so parts that leave during building mode are
			// still removed.
			m_arrPartOnWater.Remove (_collider.gameObject);
			m_blackList.Remove (_collider.gameObject);

			SetGravity (_collider.gameObject.GetComponent<RagdollPart> (), false);

			// When the last part leaves, the attacks stop and the blacklist is emptied.
			if (m_arrPartOnWater.Count == 0)
			{
				StopAttack ();
				m_blackList.Clear ();
			}
		}
	}

	private void UpdateWater()
	{
	}

	private void AttackRagdoll()
	{
		for (int i = 0; i < m_arrFish.Count; ++i)
		{
			m_arrFish [i].GetComponent<Fish> ().Attack ();
		}
	}

	private void StopAttack()
	{
		for (int i = 0; i < m_arrFish.Count; ++i)
		{
			m_arrFish [i].GetComponent<Fish> ().StopAttack ();
		}
	}

	private float AmmoPrc()
	{
		// Returns the spent fraction of all fish ammo: with 6 left of 15, it returns 1 - 6/15 =
		// 0.6. With no fish, both sums are 0 and the division gives NaN.
		float cur = 0;
		float max = 0;
		for (int i = 0; i < m_arrFish.Count; ++i) {
			cur += m_arrFish [i].GetComponent<Fish> ().ammo;
			max += m_arrFish [i].GetComponent<Fish> ().GetMaxAmmo ();
		}

		float prc = cur / max;
		prc = 1 - prc;

		return prc;
	}

	public List<GameObject> arrRogdollPartOnWater
	{
		get { return m_arrPartOnWater; }
	}

	public List<GameObject> blackList
	{
		get { return m_blackList; }
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		base.Attack (_part, distance);
	}

	public float fishAttackDelay
	{
		get { return m_fishAttackDelay;}
	}

	public void AttackRagdoll(RagdollPart _part, float distance)
	{
		// play mode
		if (_part.isDead)
			return;

		// Damage goes through the base Attack only for parts that are not dead.
		Attack (_part, distance);

		bool isFrozen = _part.GetRagdoll ().IsFrozen ();
		bool isFire = _part.GetRagdoll ().IsOnFire ();

		// Achievement70 counts a part only when exactly one of frozen or burning holds; both or
		// neither counts for nothing.
		if (!isFire && isFrozen) {
			Achievement70.TrigerCold (gameObject);
		}

		if (isFire && !isFrozen) {
			Achievement70.TrigerFire (gameObject);
		}

		// The integer overload of Random.Range gives a whole angle from 0 to 359. It goes with the
		// unit X vector to LightingSegment.SetAngle, and the result is passed to SpawnAllBlood.
		float x = UnityEngine.Random.Range (0, 360);
		Vector3 angle = LightingSegment.SetAngle (new Vector3 (1.0f, 0.0f, 0.0f), x);
		m_bloodManager.SpawnAllBlood (_part, _part.transform.position, angle, 1.0f, true, true);
		SoundManager.PlayPiranhas (1);
	}

	private void SetGravity(RagdollPart _part, bool _inWater)
	{
	}

	[SerializeField] private float m_waterPush;

	public void AddForcePartsInWater(Rigidbody2D _body, float mult = 1f)
	{
		// The push is along world Y and is scaled by k, which falls linearly to zero as the body
		// nears the pool's local y of 0 from either side. At a local y of 0.02, k = 0.02 / 0.05 =
		// 0.4.
		float k = 1f;

		Vector3 localPos = transform.InverseTransformPoint (_body.transform.position);
		float deltaPos = Mathf.Abs (localPos.y);
		if (deltaPos < 0.05f) {
			k = deltaPos / 0.05f;
		}

		_body.AddForce (new Vector3 (0, m_waterPush * mult * k, 0));
	}

	[SerializeField] [Range (0,10)] private float m_speedInWater = 1.0f;

	public void SpeedDownInWater(Rigidbody2D _body, bool _inWater)
	{
		// Drag switches between m_speedInWater (0 to 10) inside the water and 0 outside,
		// overwriting any drag the body had.
		if (_inWater)
		{
			_body.drag = m_speedInWater;
		} else
		{
			_body.drag = 0f;
		}
	}

	public void CreateSplash(Rigidbody2D _body, bool playSound = true)
	{
        // play mode
		GameObject splash = Instantiate (m_splash);
		if(playSound)
			SoundManager.PlayWaterSplash (1);
		
		// The ray aims at a point 1.5 right of and 1.5 below the pool's position. The checks below
		// treat the pool as the box from x to x + 3 and from y - 3 to y, and snap the splash to
		// the edge that was hit.
		RaycastHit2D hit = Physics2D.Raycast (_body.position, ((Vector2)transform.position + new Vector2 (1.5f, -1.5f) - _body.position).normalized);
		Vector3 pointHit = hit.point;
		
		// A hit above the top, within the width, is moved onto the top edge and keeps the default
		// rotation.
		if (hit.point.y > transform.position.y) {
			if (hit.point.x > transform.position.x) {
				if (hit.point.x < transform.position.x + 3) {
					pointHit.y = transform.position.y;
				}
			}
		}

		splash.transform.eulerAngles = new Vector3 (-90, 90, 0);

		// Later checks overwrite earlier ones. A hit below the bottom flips the splash and snaps
		// it to y - 3, and hits left or right of the box, within its height, turn it sideways and
		// snap it to x or x + 3.
		if (hit.point.y < transform.position.y - 3) {
			if (hit.point.x > transform.position.x) {
				if (hit.point.x < transform.position.x + 3) {
					splash.transform.eulerAngles = new Vector3 (90, -90, -270);
					pointHit.y = transform.position.y - 3;
				}
			}
		}

		if (hit.point.x < transform.position.x) {
			if (hit.point.y < transform.position.y) {
				if (hit.point.y > transform.position.y - 3) {
					splash.transform.eulerAngles = new Vector3 (0, -90, -270);
					pointHit.x = transform.position.x;
				}
			}
		}

		if (hit.point.x > transform.position.x + 3) {
			if (hit.point.y < transform.position.y) {
				if (hit.point.y > transform.position.y - 3) {
					splash.transform.eulerAngles = new Vector3 (0, 90, 270);
					pointHit.x = transform.position.x + 3;
				}
			}
		}
		
		splash.transform.position = pointHit;
	}

	public int fishOnRagdoll 
	{
		get { return m_fishOnRagdoll; }
		set { m_fishOnRagdoll = value; }
	}

	public void IncBloodDamage(float dmg)
	{
		
	}

	public override void ConfigOutline()
	{
		// Moves the water under the outline object, hides its lighting and blick children, and
		// puts the water and both borders on Ignore Raycast; ResetOutline reverses each step.
		if (m_water != null)
		{
			water.transform.SetParent (m_objForOutline.transform);
			water.transform.Find ("lighting").gameObject.SetActive( false );
			water.transform.Find ("blick").gameObject.SetActive( false );
			water.gameObject.layer = LayerMask.NameToLayer ("Ignore Raycast");
			water.transform.Find ("waterBorder").gameObject.layer = LayerMask.NameToLayer ("Ignore Raycast");
			water.transform.Find ("waterBorder2").gameObject.layer = LayerMask.NameToLayer ("Ignore Raycast");
		}
	}

	public override void ResetOutline()
	{
		if (m_water != null)
		{
			water.transform.SetParent (transform);
			water.transform.Find ("lighting").gameObject.SetActive( true );
			// The lighting particle system is stopped right after its object is reactivated.
			water.transform.Find ("lighting").GetComponent<ParticleSystem> ().Stop ();
			water.transform.Find ("blick").gameObject.SetActive( true );
			water.gameObject.layer = LayerMask.NameToLayer ("weapon");
			water.transform.Find ("waterBorder").gameObject.layer = LayerMask.NameToLayer ("weapon");
			water.transform.Find ("waterBorder2").gameObject.layer = LayerMask.NameToLayer ("weapon");
		}
		// The outline object is hidden even when m_water is null.
		m_objForOutline.SetActive (false);
	}

    public override void SetWeaponInMouse(bool _val)
    {
        base.SetWeaponInMouse(_val);

        if (m_water != null)
        {
            m_water.SetInMouse(_val);
        }
    }

    public override void ShowOutline()
	{
		base.Selected ();
		// m_isSelected drives the per-frame outline refresh in UpdateSelected.
		m_isSelected = true;
	}

	public override void HideOutline()
	{
		base.Deselected ();
		m_isSelected = false;
	}

	public ParticleSystem lighting
	{
		get { return m_lighting; }
	}

	public Water water
	{
		get { return m_water;}
	}
}
