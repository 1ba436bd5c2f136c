/*
 * Disco weapon: on start it spawns twelve randomly angled decorative DiscoRay beams and four
 * DiscoDamageRay beams at 90-degree steps. The damage beams sit under a holder that stays hidden
 * until level 2. Play and building modes switch everything on or off through TurnOn and TurnOff,
 * which also drive both animators, the idle loop and several achievement trackers.
 * CreatenRayForTeleport spawns extra child damage rays at teleports. These children are kept in
 * m_arrChildRays, moved onto their exit teleport every frame, and dropped through DestroyChildRay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Disco : BaseWeapon {
	
	public GameObject m_discoRayPrefab;
	public GameObject m_discoDamageRayPrefab;
	
	private GameObject m_raysHolder;
	private GameObject m_damageRaysHolder;
	private Animator m_anim;
	private Animator m_anim2;

	private List<GameObject> m_rays = new List<GameObject>();
	private List<GameObject> m_damageRays = new List<GameObject>();
	/// <summary>
	/// Child rays created by CreatenRayForTeleport; UpdateChildRays repositions them each frame and
	/// TurnOff empties the list.
	/// </summary>
	private List<DiscoDamageRay> m_arrChildRays = new List<DiscoDamageRay>();
	
	protected override void Start () {
		m_raysHolder = transform.Find("rays_holder").gameObject;
		m_damageRaysHolder = transform.Find("damage_rays_holder").gameObject;
		m_anim = transform.Find("disco_anim").GetComponent<Animator>();
		m_anim2 = transform.Find("disco_anim").Find("light").GetComponent<Animator>();

		int cnt = 12;
		for (int i = 0; i < cnt; i++) {
			// Random.Range with int arguments excludes the maximum, so each decorative ray gets a
			// whole-degree angle from 0 to 359.
			float ang = Random.Range(0, 360);
			Quaternion quat = new Quaternion(); quat.eulerAngles = new Vector3(0, 0, ang);
			GameObject ray = Instantiate(m_discoRayPrefab, m_raysHolder.transform.position, quat) as GameObject;
			ray.transform.parent = m_raysHolder.transform;
			m_rays.Add(ray);
		}

		cnt = 4;
		for (int i = 0; i < cnt; i++) {
			// Damage rays sit at 0, 90, 180 and 270 degrees. They spawn at the rays holder's
			// position but are parented to the damage holder, so the whole set can be shown or
			// hidden together.
			float ang = i * 90;
			Quaternion quat = new Quaternion(); quat.eulerAngles = new Vector3(0, 0, ang);
			GameObject ray = Instantiate(m_discoDamageRayPrefab, m_raysHolder.transform.position, quat) as GameObject;
			ray.transform.parent = m_damageRaysHolder.transform;
			ray.GetComponent<DiscoDamageRay>().Init(this);
			m_damageRays.Add(ray);
		}
		
		// Stays hidden until InitLevel(2) reactivates it. Each DiscoDamageRay also deactivates
		// itself in Awake, so the rays need TurnOn as well before they appear.
		m_damageRaysHolder.SetActive(false);

		base.Start();

		GameObject.Find("PlacementGrid").gameObject.GetComponent<PlacementGrid>().SetDisco(gameObject);
		GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI().DisableDiscoButton();

		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
	
	/// <summary>
	/// Only level 2 changes anything. It relies on Start having already assigned
	/// m_damageRaysHolder.
	/// </summary>
	public override void InitLevel(int lvl) {
		m_lvl = lvl;
		switch (m_lvl) {
			case 1:
				break;
			case 2:
				m_damageRaysHolder.SetActive(true);
				break;
		}
	}
	
	protected override void FixedUpdate () {
		base.FixedUpdate();
		// Ammo is refilled after the base physics step every time, so the disco never runs dry.
		m_ammo = m_maxAmmo;
	}
	
	protected override void Update () {
		base.Update();
		UpdateChildRays();
	}
	
	private void OnDestroy() {
		for (int i = 0; i < m_rays.Count; i++) {
			Object.Destroy(m_rays[i]);
		}
		
		m_rays.Clear();
		
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}

	private void UpdateChildRays() {
		if (m_arrChildRays.Count > 0) {
			for (int i = 0; i < m_arrChildRays.Count; i++) {
				// The parent ray stores this offset in the entry teleport's local space. Mapping
				// it through the exit teleport's transform keeps the child at the same relative
				// spot on the exit side, even if that teleport moves.
				Vector3 pos = m_arrChildRays[i].GetComponent<DiscoDamageRay>().teleport.transform.TransformPoint(m_arrChildRays[i].GetComponent<DiscoDamageRay>().positionInTeleport);
				m_arrChildRays[i].transform.position = pos;
			}
		}
	}
	
	protected override void ResetForPlayMode() {
		TurnOn();
		
		for (int i = 0; i < m_rays.Count; i++) {
			m_rays[i].GetComponent<DiscoRay>().ResetForPlayMode();
		}
		
		for (int i = 0; i < m_damageRays.Count; i++) {
			m_damageRays[i].GetComponent<DiscoDamageRay>().ResetForPlayMode();
		}
		
		Achievement77.Start();
		Achievement104.Start();
		Achievement78.TrigerDisco();
		
		if (GameMode.IsHandMode()) {
			Achievement318.Start();
		}
	}
	
	protected override void ResetForBuildingMode() {
		TurnOff();
		SetActiveIdleSound(false);
	}
	
	public override void PlayMode() {
		base.PlayMode();
		TurnOn();
	}
	
	public override void BuildingMode() {
		base.BuildingMode();
		TurnOff();
		SetActiveIdleSound(false);
	}
	
	public void TurnOn() {
		for (int i = 0; i < m_rays.Count; i++) {
			m_rays[i].GetComponent<DiscoRay>().TurnOn();
		}
		
		for (int i = 0; i < m_damageRays.Count; i++) {
			m_damageRays[i].GetComponent<DiscoDamageRay>().TurnOn();
		}
		
		m_anim.SetBool("playing", true);
		m_anim2.SetBool("playing", true);
		SetActiveIdleSound(true);
	}
	
	public void TurnOff() {
		// While the game is in a fatality of the disco type, TurnOff returns at once and leaves
		// rays, animation and sound running.
		if (Game.state == "fatality" && FatalityManager.currentFatalityType == WeaponManager.WEAPON_DISCO) {
			return;
		}
		
		Achievement77.Stop();
		Achievement104.Stop();
		
		if (GameMode.IsHandMode()) {
			Achievement318.Stop();
		}
		
		for (int i = 0; i < m_rays.Count; i++) {
			m_rays[i].GetComponent<DiscoRay>().TurnOff();
		}
		
		// Child rays must be switched off before the list is cleared, because FurnOffDamageRay
		// reaches them through m_arrChildRays. Here they are only deactivated, not destroyed.
		FurnOffDamageRay();
		m_arrChildRays.Clear();
		
		m_anim.SetBool("playing", false);
		m_anim2.SetBool("playing", false);
		
		SetActiveIdleSound(false);
	}
	
	public void FurnOffDamageRay() {
		for (int i = 0; i < m_damageRays.Count; i++) {
			m_damageRays[i].GetComponent<DiscoDamageRay>().TurnOff();
		}
		for (int i = 0; i < m_arrChildRays.Count; i++) {
			m_arrChildRays[i].GetComponent<DiscoDamageRay>().TurnOff();
		}
	}
	public void SetActiveIdleSound(bool value) {
		
		if (value) {
			if (_audioSource != null) {
				SoundManager.SetIdleSound(_audioSource, WeaponSoundType.DISCO_IDLE, 0.3f, false);
			}
		} else {
			// A null source makes both branches do nothing; stopping also requires the source to
			// be playing.
			if (_audioSource != null && _audioSource.isPlaying) {
				_audioSource.Stop();
			}
		}
	}

	/// <summary>
	/// Spawns a free-standing damage ray at the teleport's local point (0.3, -0.2) and registers it
	/// in m_arrChildRays. Speed 0 keeps it from spinning. Its particle holder starts hidden and
	/// RayParticleOn shows it after 0.05 s. The angle is the teleport's placement base minus the
	/// parent's z angle: a parent at 30 with placement 3 gives 90 - 30 = 60. Placement values other
	/// than 1 to 4 keep the prefab's rotation.
	/// </summary>
	public DiscoDamageRay CreatenRayForTeleport(DiscoDamageRay _parent, GameObject _teleport) {
		GameObject go = Instantiate(m_discoDamageRayPrefab);
		DiscoDamageRay dmgRay = go.GetComponent<DiscoDamageRay>();
		go.transform.position = _teleport.transform.TransformPoint(new Vector3(0.3f, -0.2f));
		go.transform.Find("part_holder").gameObject.SetActive(false);
		StartCoroutine(RayParticleOn(go.transform.Find("part_holder").gameObject));
		dmgRay.Init(this, _teleport);
		dmgRay.TurnOn();
		dmgRay.speed = 0;
		
		switch (_teleport.GetComponent<GridElement>().GetMyPlacement()) {
		case 1:
			dmgRay.transform.eulerAngles = new Vector3(0, 0, (0) - _parent.gameObject.transform.eulerAngles.z);
				break;
		case 4:
			dmgRay.transform.eulerAngles = new Vector3(0, 0, 180 - _parent.gameObject.transform.eulerAngles.z);
				break;
		case 2:
			dmgRay.transform.eulerAngles = new Vector3(0, 0, -90 - _parent.gameObject.transform.eulerAngles.z);
				break;
		case 3:
			dmgRay.transform.eulerAngles = new Vector3(0, 0, 90 - _parent.gameObject.transform.eulerAngles.z);
				break;
		}

		m_arrChildRays.Add(dmgRay);
		return dmgRay;
	}
	
	private IEnumerator RayParticleOn(GameObject _particlesHolder) {
		yield return new WaitForSeconds(0.05f);
		
		// The ray may be destroyed during the wait; a destroyed holder tests false, so nothing
		// happens.
		if (_particlesHolder) {
			_particlesHolder.SetActive(true);
		}
	}

	/// <summary>
	/// Only unregisters the ray; the caller destroys its GameObject.
	/// </summary>
	public void DestroyChildRay( DiscoDamageRay _ray) {
		m_arrChildRays.Remove(_ray);
	}
}
