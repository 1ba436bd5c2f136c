/*
 * Blade of an AxeHolder that spins in play mode and breaks after a set number of hits. Init copies
 * the holder's stats, PlayMode spins the blade and loads blood sprites, and BuildingMode undoes
 * all of it. Collisions in state 3 attack living player parts, darken the blood sprite and spawn a
 * blood decal. When ammo runs out, the blade is swapped for a broken prefab whose pieces get
 * random pushes and are deleted one at a time in FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public class AxeBlade : BaseWeapon {

	[SerializeField, Space(20)]
	private GameObject m_brokenBladePref;
	
	private DecalManager m_bloodManager;
	private List<Transform> m_arrBrokenBladeStartTransform = new List<Transform>();
	private AxeHolder m_axe;
	private float m_angularVelocity;
	private Rigidbody2D m_rigidbody;
	private Animator m_anim;
	private Animator m_bloodAnim;
	private GameObject m_trail;
	private GameObject m_blade;
	private GameObject m_brokenBlade;
	private bool m_updateBrokenBlade;
	private bool m_clockwise;
	private float m_bloodProgress = 0;
	private List <Sprite> m_bloodList;
	private SpriteRenderer m_bloodSprite;
	/// <summary>
	/// Seconds until the next broken piece is deleted, re-rolled between min and max after each
	/// deletion.
	/// </summary>
	private float m_timeToDelete = 0.1f;
	private float m_timeToDeleteMin = 0.1f;
	private float m_timeToDeleteMax = 0.2f;
	protected override void Start () {
		base.Start ();
		m_needFollowRagdollParts = false;
		// The blade must sit under a parent object, whose GridElement becomes this weapon's grid
		// element.
		m_gridElement = gameObject.transform.parent.gameObject.GetComponent <GridElement>();
		m_rigidbody = gameObject.GetComponent <Rigidbody2D>();
		// Saved so that PlayMode, BuildingMode and UpdateToInitRotation can restore the starting Z
		// angle.
		m_initRotation = transform.eulerAngles.z;
		m_anim = transform.Find ("axe_blade").GetComponent<Animator> ();
		m_bloodSprite = transform.Find ("axe_blade").Find ("blood").GetComponent<SpriteRenderer>();
		m_trail = transform.Find ("trail").gameObject;
		m_trail.SetActive (false);
		m_blade = transform.Find ("axe_blade").gameObject;
		m_bloodManager = p_game.decalManager;
	}

	public void Init (AxeHolder axe, float speed, float damage, int maxAmmo, float attackDelay) {
		m_axe = axe;
		m_angularVelocity = speed;
		// Damage is truncated to a whole number, so 7.9 becomes 7.
		m_damage = (int)damage;
		m_maxAmmo = maxAmmo;
		m_ammo = maxAmmo;
		m_attackDelay = attackDelay;
	}

	public void UpdateToInitRotation () {
		transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, m_initRotation);
	}
	public override void PlayMode () {
		ChangeState (1);	
		transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, m_initRotation);
		m_rigidbody.angularVelocity = m_angularVelocity;
		m_trail.SetActive (true);
		// Integer Random.Range excludes its upper bound, so this is 0, 1 or 2. The skin's sprites
		// for that value are copied into a new list.
		int count = Random.Range (0, 3);
		m_bloodList = new List <Sprite> (SkinManager.instance.skin.GetAxeSprites(count));
		
	}

	public override void BuildingMode () {
		transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, m_initRotation);
		ChangeState (7);
		m_rigidbody.angularVelocity = 0;
		m_trail.SetActive (false);
		m_blade.SetActive (true);
		gameObject.GetComponent<PolygonCollider2D>().enabled = true;
		Destroy (m_brokenBlade);
		m_updateBrokenBlade = false;
		m_timeToDelete = Random.Range (m_timeToDeleteMin, m_timeToDeleteMax);
		// Blood state exists only after PlayMode; clearing it here lets the next PlayMode start
		// with no blood.
		if (m_bloodList != null) {
			m_bloodSprite.sprite = null;
			m_bloodList.Clear ();
			m_bloodList = null;
			m_bloodProgress = 0;
		}
	}

	protected override void FixedUpdate () {
		base.FixedUpdate();
		UpdateDeleteBrokenBlade ();
	}

	protected void OnShot () {
		m_axe.PlaySoundHitRagdoll ();
		if (m_ammo <= 0) {
			ChangeState (6);
			m_trail.SetActive (false);
			m_blade.SetActive (false);
			m_rigidbody.angularVelocity = 0;
			if (m_brokenBladePref != null) {
				m_brokenBlade = Instantiate (m_brokenBladePref);
				// Pieces start at the blade's local origin and angle, so they appear exactly where
				// the blade was.
				m_brokenBlade.transform.parent = transform;
				m_brokenBlade.transform.localPosition = Vector3.zero;
				m_brokenBlade.transform.localEulerAngles = Vector3.zero;
			}
			gameObject.GetComponent<PolygonCollider2D>().enabled = false;
			m_updateBrokenBlade = true;
			SetImpulsToPartsBlade ();
			m_axe.BladeDestroy ();
			m_axe.PlaySoundDestroyBlade ();
		}
	}

	public void SetClockwise (bool flag) {
		m_clockwise = flag;
		// SetClockwise may run before Start, so the Animator is looked up here if it is still
		// missing.
		if (m_anim == null) {
			m_anim = transform.Find ("axe_blade").GetComponent<Animator> ();
		}
		m_anim.SetBool ("clockwise", flag);
	}

	protected override void Attack (RagdollPart _part, float distance) {
		Shot (_part, distance, true);
		Achievement21.Progress(m_damage);
		OnShot ();
	}

	protected override void HideWeapon () {
		
	}

	void OnCollisionEnter2D (Collision2D _collistion) {
		// Only state 3 accepts collisions, and each accepted collision ends by switching to state
		// 2, whatever it touched.
		if (m_state != 3) {
			return;
		}
		var part = _collistion.gameObject.GetComponent<RagdollPart> ();
		if ((_collistion.gameObject.tag == "Player") && (part != null) && (!part.isDead)) {
			Attack (part, 0);
			ShowBlood ();
			Vector3 vector = new Vector3 (1, 0, 0);
			vector = transform.TransformVector (vector);
			float angle = LightingSegment.GetAngle (vector) + 90f;
			m_bloodManager.SpawnAxeBlood (_collistion.gameObject.transform.position, vector, m_clockwise);
		}

		if (_collistion.gameObject.tag == "bullet") {
			MonstroSensor m = _collistion.gameObject.GetComponent<MonstroSensor>();
			if (m) {
				Achievement106.Progress ();
			}
		}

		ChangeState (2);
	}

	void UpdateDeleteBrokenBlade () {
		if (m_updateBrokenBlade && m_brokenBlade) {
			m_timeToDelete -= Time.deltaTime; 
			if (m_timeToDelete <= 0) {
				m_timeToDelete = Random.Range (m_timeToDeleteMin, m_timeToDeleteMax);
				// Deletes the first remaining piece each interval, so five pieces take about 0.5
				// to 1 second. Destroy is deferred to the end of the frame, so the child count
				// below drops a step later.
				Destroy (m_brokenBlade.transform.GetChild(0).gameObject);
			}
			if (m_brokenBlade.transform.childCount == 0) {
				m_updateBrokenBlade = false;
			}
		}
	}

	void SetImpulsToPartsBlade () {
		if (m_brokenBlade) {
			GameObject blade = null;

			for (int i = 0; i < m_brokenBlade.transform.childCount; i++) {
				blade = m_brokenBlade.transform.GetChild (i).gameObject;
				// Integer ranges give each axis a force from -40 to 39.
				blade.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (Random.Range (-40, 40), Random.Range (-40, 40)));
			}
		}
	}

	void ShowBlood () {
		// Each hit adds sprites-per-hit to the progress. With 3 sprites and maxAmmo 6, hits 1 to 6
		// give progress 0.5 to 3.0 and sprite indexes 0, 0, 1, 1, 2, 2.
		m_bloodProgress += (float)m_bloodList.Count / (float)m_maxAmmo;
		int bloodCount = (Mathf.CeilToInt(m_bloodProgress) - 1 );
		if (bloodCount < 0) {
			bloodCount = 0;
		}
		if (bloodCount > m_bloodList.Count - 1) {
			bloodCount = m_bloodList.Count - 1;
		}
		m_bloodSprite.sprite = m_bloodList [bloodCount];
	}
}
