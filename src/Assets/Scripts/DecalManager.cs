/*
 * Places blood, axe-blood and explosion decals taken from PoolManager pools, instantiates per-limb
 * shock sprites for a ragdoll, and spawns blood, spark and box splash particles. Pooled decals are
 * parented under the "blood_holder" child and appended to m_decalList, and Update starts fading
 * the oldest once more than 500 are tracked. A shared depth counter, m_bloodZPos, advances by a
 * tiny step for most spawned decals so each gets its own z. Start sets the static instance and
 * looks up both holder children, so the spawn and clear methods depend on Start having run.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecalManager : MonoBehaviour {

	public GameObject m_axe_blood1_prefab;
	public GameObject m_axe_blood2_prefab;
	public GameObject m_axe_blood3_prefab;
	public GameObject m_axe_blood4_prefab;
	public GameObject m_axe_blood5_prefab;
	public GameObject m_axe_blood6_prefab;
	public GameObject m_axe_blood7_prefab;
	public GameObject m_axe_blood8_prefab;
	public GameObject m_axe_blood9_prefab;
	public GameObject m_axe_blood10_prefab;
	public GameObject m_axe_blood11_prefab;
	public GameObject m_axe_blood12_prefab;
	
	public GameObject m_headDecal;
	public GameObject m_body0Decal;
	public GameObject m_body2Decal;
	public GameObject m_legL0Decal;
	public GameObject m_legL1Decal;
	public GameObject m_legR0Decal;
	public GameObject m_legR1Decal;

	public GameObject m_armL0Decal;
	public GameObject m_armL1Decal;
	public GameObject m_armR0Decal;
	public GameObject m_armR1Decal;

	public GameObject m_explotion1;
	public GameObject m_explotion2;
	public GameObject m_explotion3;

	public GameObject m_bloodSplash;
	public GameObject m_boxPaperSplash;
	public GameObject m_boxCandySplash;
	public GameObject m_boxWoodSplash;

	/// <summary>
	/// Set by the first DecalManager whose Start runs; later ones leave it unchanged, and it is
	/// null before any Start.
	/// </summary>
	static DecalManager m_instance = null;
	
	GameObject m_bloodHolder;
	GameObject m_shockHolder;
	
	/// <summary>
	/// Depth for the next decal, advanced by m_bloodZPosStep per spawn; SpawnOnlyBloodDeal wraps it
	/// back to 1 once it exceeds 3, which takes about 200,000 steps of 0.00001.
	/// </summary>
	float m_bloodZPos = 1;
	float m_bloodZPosStep = 0.00001f;
	
	int m_snapshotStage = 0;
	/// <summary>
	/// Pooled decals in spawn order, oldest at index 0; shock sprites from SpawnRagdollShockDecal
	/// are not added.
	/// </summary>
	List<GameObject> m_decalList = new List<GameObject>();
	
	public static DecalManager instance {
		get {
			return m_instance;
		}
	}
	
	void Start() {
		if (m_instance == null) {
			m_instance = this;	
		}
		
		m_bloodHolder = transform.Find("blood_holder").gameObject;
		m_shockHolder = transform.Find("shock_holder").gameObject;
		
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// With 503 tracked decals the loop runs three times, calling BeginFade on the three oldest and
	/// dropping them from the list; this method does not return them to a pool.
	/// </summary>
	const int MAX_BLOOD_TILES_BEFORE_RENDER = 500;
	void Update() {
		if (m_decalList.Count > MAX_BLOOD_TILES_BEFORE_RENDER) {
			int blocksCountToTakeSnapshot = m_decalList.Count - MAX_BLOOD_TILES_BEFORE_RENDER;
			
			for (int a = 0; a < blocksCountToTakeSnapshot; a++) {
				GameObject o = m_decalList[0];
				o.GetComponent<BloodDecal>().BeginFade();
				m_decalList.RemoveAt(0);
			}
		}
	}
	
	public void HideCenterBlood() {
		PoolManager.instance.axeBloodDecalPool.HideCenterDecals();
		PoolManager.instance.bloodDecalPool.HideCenterDecals();
		PoolManager.instance.explosionDecalPool.HideCenterDecals();
	}

	public void HideAllCenterBlood() {
		PoolManager.instance.axeBloodDecalPool.HideAllDecals();
		PoolManager.instance.bloodDecalPool.HideAllDecals();
		PoolManager.instance.explosionDecalPool.HideAllDecals();
	}
	
	/// <summary>
	/// Resets the three decal pools, forgets all tracked decals and destroys every shock sprite;
	/// the particle pools are left as they are.
	/// </summary>
	public void DestroyAllBlood() {
		PoolManager.instance.axeBloodDecalPool.ResetAllPool();
		PoolManager.instance.bloodDecalPool.ResetAllPool();
		PoolManager.instance.explosionDecalPool.ResetAllPool();
		
		m_decalList.Clear();
		
		// The child count is read once, and Destroy takes effect at the end of the frame, so
		// children keep their indices while the loop runs.
		for (int a = m_shockHolder.transform.childCount, i = 0; i < a; i++) {
			Destroy(m_shockHolder.transform.GetChild(i).gameObject);
		}
	}
	
	/// <summary>
	/// Creates one shock sprite per part whose Dead flag is false, each a fresh instance under
	/// shock_holder. All parts share one random alpha from 0.4 to 0.6 and one z, 10 beyond the
	/// depth counter. Sprites come from the skin by index: 1 head, 6 body, 2 to 5 arms, 9 to 12
	/// legs.
	/// </summary>
	public void SpawnRagdollShockDecal(Vector3 headPos, Quaternion headQ, bool headDead, float headScale, Vector3 body0Pos, Quaternion body0Q, bool body0Dead, float body0Scale,
		Vector3 armL0Pos, Quaternion armL0Q, bool armL0Dead, float armL0Scale,
		Vector3 armL1Pos, Quaternion armL1Q, bool armL1Dead, float armL1Scale,
		Vector3 armR0Pos, Quaternion armR0Q, bool armR0Dead, float armR0Scale,
		Vector3 armR1Pos, Quaternion armR1Q, bool armR1Dead, float armR1Scale,
		Vector3 legL0Pos, Quaternion legL0Q, bool legL0Dead, float legL0Scale,
		Vector3 legL1Pos, Quaternion legL1Q, bool legL1Dead, float legL1Scale,
		Vector3 legR0Pos, Quaternion legR0Q, bool LegR0Dead, float legR0Scale,
		Vector3 legR1Pos, Quaternion legR1Q, bool LegR1Dead, float legR1Scale) {
		
		float alpha = Random.Range(0.4f, 0.6f);
		
		GameObject go = null;
		
		headPos.z = m_bloodZPos + 10;
		body0Pos.z = m_bloodZPos + 10;
		
		armL0Pos.z = m_bloodZPos + 10;
		armL1Pos.z = m_bloodZPos + 10;
		
		armR0Pos.z = m_bloodZPos + 10;
		armR1Pos.z = m_bloodZPos + 10;
		
		legL0Pos.z = m_bloodZPos + 10;
		legL1Pos.z = m_bloodZPos + 10;
		
		legR0Pos.z = m_bloodZPos + 10;
		legR1Pos.z = m_bloodZPos + 10;
		
		
		// Advanced once per call, not once per part, and without the wrap check used in
		// SpawnOnlyBloodDeal.
		m_bloodZPos += m_bloodZPosStep;
		
		if (!headDead) {
			go = Instantiate (m_headDecal, headPos, headQ);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(1);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			// Scale is set after parenting, so it is local to shock_holder; z scale stays 1.
			go.transform.localScale = new Vector3(headScale, headScale, 1);
		}
		
		if (!body0Dead) {
			go = Instantiate (m_body0Decal, body0Pos, body0Q);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(6);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			go.transform.localScale = new Vector3(body0Scale, body0Scale, 1);
		}
		
		if (!armL0Dead) {
			go = Instantiate (m_armL0Decal, armL0Pos, armL0Q);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(2);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			go.transform.localScale = new Vector3(armL0Scale, armL0Scale, 1);
		}
		
		if (!armL1Dead) {
			go = Instantiate (m_armL1Decal, armL1Pos, armL1Q);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(3);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			go.transform.localScale = new Vector3(armL1Scale, armL1Scale, 1);
		}
		
		if (!armR0Dead) {
			go = Instantiate (m_armR0Decal, armR0Pos, armR0Q);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(4);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			go.transform.localScale = new Vector3(armR0Scale, armR0Scale, 1);
		}
		
		if (!armR1Dead) {
			go = Instantiate (m_armR1Decal, armR1Pos, armR1Q);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(5);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			go.transform.localScale = new Vector3(armR1Scale, armR1Scale, 1);
		}
		
		if (!legL0Dead) {
			go = Instantiate (m_legL0Decal, legL0Pos, legL0Q);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(9);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			go.transform.localScale = new Vector3(legL0Scale, legL0Scale, 1);
		}
		
		if (!legL1Dead) {
			go = Instantiate (m_legL1Decal, legL1Pos, legL1Q);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(10);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			go.transform.localScale = new Vector3(legL1Scale, legL1Scale, 1);
		}
		
		if (!LegR0Dead) {
			go = Instantiate (m_legR0Decal, legR0Pos, legR0Q);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(11);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			go.transform.localScale = new Vector3(legR0Scale, legR0Scale, 1);
		}
		
		if (!LegR1Dead) {
			go = Instantiate (m_legR1Decal, legR1Pos, legR1Q);
			go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.skin.GetShockDecal(12);
			SetAlpha(go, alpha);
			go.transform.parent = m_shockHolder.transform;
			go.transform.localScale = new Vector3(legR1Scale, legR1Scale, 1);
		}
	}

	/// <summary>
	/// Expects a child named "sprite" and changes only the alpha of its SpriteRenderer, keeping its
	/// RGB.
	/// </summary>
	void SetAlpha(GameObject decal, float alpha) {
		SpriteRenderer sr = decal.transform.Find("sprite").GetComponent<SpriteRenderer>();
		Color c = sr.color;
		c.a = alpha;
		sr.color = c;
	}

	/// <summary>
	/// Does nothing in the "build" state. Takes a blood decal from the pool, places it at pos with
	/// the next depth and a rotation of angle degrees about z, tracks it, then gives it a random
	/// alpha from 0.5 to 0.7 and a uniform scale from 0.4 to 1 times scaleMul; scaleMul 2 gives 0.8
	/// to 2.
	/// </summary>
	public void SpawnOnlyBloodDeal(Vector3 pos, float angle, float scaleMul = 1f) {
		if (Game.state == "build") {
			return;
		}
		int ind = UnityEngine.Random.Range(1, 7);
		GameObject go = null;
		
		Quaternion qRot = new Quaternion();
		qRot.eulerAngles = new Vector3(0, 0, angle);
		
		// Keeps depth within roughly 1 to 3: at 3.00001 it restarts at 1.
		if (m_bloodZPos > 3) {
			m_bloodZPos = 1;
		}
		pos.z = m_bloodZPos;
		m_bloodZPos += m_bloodZPosStep;
		
		go = PoolManager.instance.bloodDecalPool.GetObject();
		BloodDecal decal = go.GetComponent<BloodDecal>();
		if (decal.m_needFade) {
			print(go.name);
		}
		go.transform.position = pos;
		go.transform.rotation = qRot;
		m_decalList.Add(go);
		
		if (go) {
			float alpha = UnityEngine.Random.Range(0.5f, 0.7f);
			SpriteRenderer sr = go.transform.Find("sprite").GetComponent<SpriteRenderer>(); 
			Color c = sr.color;
			c.a = alpha;
			sr.color = c;
			
			go.transform.parent = m_bloodHolder.transform;
			
			float sc = UnityEngine.Random.Range(0.4f * scaleMul, 1f * scaleMul);
			Vector3 scale = new Vector3(sc, sc, 1);
			go.transform.localScale = scale;
		}
	}
	
	/// <summary>
	/// Skips everything in the "build" state. Part types 13, 14, 15 and 16 map to codes 0 to 3,
	/// which SpawnBloodParticles turns into paper, candy or wood splashes or sparks; any other
	/// type, or no part, gives -1 and plain blood. The aim is turned into one angle shared by decal
	/// and particles.
	/// </summary>
	public void SpawnAllBlood(RagdollPart part, Vector3 pos, Vector3 aim, float scaleMul = 1f, bool spawnDecal = true, bool spawnParticles = true) {
		if (Game.state == "build") {
			return;
		}
		int partType = -1;
		
		if (part) {
			if (part.GetPartType() == 13) {
				partType = 0;
			} else if (part.GetPartType() == 14) {
				partType = 1;
			} else if (part.GetPartType() == 15) {
				partType = 2;
			} else if (part.GetPartType() == 16) {
				partType = 3;
			}
		}
		
		float ang = LightingSegment.GetAngle (aim);
		if (spawnDecal) {
			SpawnOnlyBloodDeal (pos, ang, scaleMul);
		}
		if (spawnParticles) {
			SpawnBloodParticles (pos, ang, partType);
		}
		
		
		
		// MaskManager is looked up by name on each call and asked to regenerate its mask only if
		// it exists.
		if ((GameObject) GameObject.Find ("MaskManager")) {
			MaskManager manager = GameObject.Find ("MaskManager").GetComponent<MaskManager> ();
			manager.NeedGenerateMask ();
		}
	}

	/// <summary>
	/// Unlike the other decal spawns there is no build-state check and z is not taken from the
	/// depth counter, so pos is used as given. Alpha is 0.5 to 0.7 and scale 0.4 to 1; a
	/// counter-clockwise swing negates x scale to mirror the mark.
	/// </summary>
	public void SpawnAxeBlood(Vector3 pos, Vector3 aim, bool m_clockwise) {
		int ind = UnityEngine.Random.Range(1, 3);
		GameObject go = null;
		float ang = LightingSegment.GetAngle(aim);

		Quaternion qRot = new Quaternion();
		qRot.eulerAngles = new Vector3(0, 0, ang);


		go = PoolManager.instance.axeBloodDecalPool.GetObject();
		go.transform.position = pos;
		go.transform.rotation = qRot;

		m_decalList.Add (go);

		if (go) {
			float alpha = UnityEngine.Random.Range(0.5f, 0.7f);
			SpriteRenderer sr = go.transform.Find("sprite").GetComponent<SpriteRenderer>(); 
			Color c = sr.color;
			c.a = alpha;
			sr.color = c;

			go.transform.parent = m_bloodHolder.transform;


			float sc = UnityEngine.Random.Range(0.4f, 1f);
			float scY = sc;

			if (!m_clockwise) {
				sc *= -1;
			}

			Vector3 scale = new Vector3(sc, scY, 1);
			go.transform.localScale = scale;
		}

		// SpawnBloodParticles subtracts another 90, so the particles end up rotated ang minus 180
		// degrees; 90 gives -90.
		SpawnBloodParticles (pos, ang - 90);


	}

	/// <summary>
	/// Places a pooled explosion decal at pos with the next depth, a random alpha from 0.5 to 0.7
	/// and a uniform scale between 0.8 and 1 times scale; scale 2 gives 1.6 to 2.
	/// </summary>
	public void SpawnExplotionDecal(Vector3 pos, float scale) {
		int ind = UnityEngine.Random.Range(1, 4);
		GameObject go = null;
		
		Quaternion qRot = new Quaternion();
		qRot.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));

		Vector3 vRot = new Vector3 (0, 0, UnityEngine.Random.Range (0, 360));
		

		go = PoolManager.instance.explosionDecalPool.GetObject();
		pos.z = m_bloodZPos;
		m_bloodZPos += m_bloodZPosStep;

		go.transform.position = pos;
		go.transform.rotation = qRot;

		m_decalList.Add (go);

		if (go) {
			float alpha = UnityEngine.Random.Range(0.5f, 0.7f);
			SpriteRenderer sr = go.transform.Find("sprite").GetComponent<SpriteRenderer>(); 
			Color c = sr.color;
			c.a = alpha;
			sr.color = c;
			
			go.transform.parent = m_bloodHolder.transform;

			float sc = UnityEngine.Random.Range(scale * 0.8f, scale);
			float scY = sc;
			
			Vector3 sca = new Vector3(sc, scY, 1);
			go.transform.localScale = sca;

			// This random z rotation replaces the one set from qRot; the int overload of
			// Random.Range gives whole degrees from 0 to 359.
			go.transform.eulerAngles = new Vector3 (0, 0, UnityEngine.Random.Range (0, 360));
		}
	}
	
	/// <summary>
	/// Always emits pooled blood particles at z 0, rotated angle minus 90, handing them back to the
	/// pool with a delay argument of 1. Sparks are added for the Robot skin or code 3. Codes 0, 1
	/// and 2 instantiate a paper, candy or wood splash prefab, which this method neither pools nor
	/// destroys.
	/// </summary>
	public void SpawnBloodParticles(Vector3 pos, float angle, int boxParticles = -1) {
		Quaternion qRot = new Quaternion();
		qRot.eulerAngles = new Vector3(0, 0, angle - 90);
		
		GameObject go = null;
		
		
		go = PoolManager.instance.bloodParticlesPool.GetObject();
		pos.z = 0;
		go.transform.position = pos;
		go.transform.rotation = qRot;
		PoolManager.instance.ReturnToPool(PoolManager.instance.bloodParticlesPool, go, 1f);
		
		if (SkinManager.instance.skinType == SkinEnum.Robot || boxParticles == 3) {
			go = PoolManager.instance.sparkParticlesPool.GetObject();
			go.transform.position = pos;
			go.transform.rotation = qRot;
			PoolManager.instance.ReturnToPool(PoolManager.instance.sparkParticlesPool, go, 1f);
		}
		
		
		if (boxParticles == 0) {
			go = Instantiate(m_boxPaperSplash, pos, qRot) as GameObject;
		} else if (boxParticles == 1) {
			go = Instantiate(m_boxCandySplash, pos, qRot) as GameObject;
		} else if (boxParticles == 2) {
			go = Instantiate(m_boxWoodSplash, pos, qRot) as GameObject;
		}
	}
}
