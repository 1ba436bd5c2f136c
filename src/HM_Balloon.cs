/*
 * Runs one balloon weapon through two phases. While unhooked, the balloon follows the touch point,
 * outlines the ragdoll part or holdable weapon under it, and on a two-finger touch ties itself to
 * that body. Tying it also spawns the next balloon and registers the body with the achievement
 * trackers. Once hooked, it steers toward the nearest teleport, can be selected and popped in
 * free-hand mode, and detaches when any rope joint is destroyed or the rope stretches too far. The
 * static selection field and ID counter are shared by every balloon, and the teleport timers
 * briefly change the joint break forces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HM_Balloon : HM_BaseWeapon {	
	public GameObject m_popFXPrefab;

	[SerializeField] private GameObject m_ballonGO;
	[SerializeField] private GameObject m_startGO;
	[SerializeField] private TargetJoint2D m_anchor;
	[SerializeField] private GameObject m_balloon;
	[SerializeField] private List<HingeJoint2D> m_ropeJoints;
	[SerializeField] private Transform m_pos1;
	[SerializeField] private Transform m_pos2;

	private Transform m_lastRope;
	private List<RagdollPart> m_aliveParts;
	private bool m_isHooked;
	private GameObject m_hookedObj;
	private Vector3 m_mousePos = Vector3.zero;
	private HingeJoint2D m_joint;
	private Rigidbody2D m_hookedBody;

	/// <summary>
	/// Shared by all balloons and raised by one on each hook, so a balloon created after a hook
	/// draws above the earlier ones.
	/// </summary>
	private static int BALOON_ID = 0;
	private bool m_poped;

	private Transform m_ropePos;
	private Game m_game;
	private bool m_isBreak;
	private bool m_isInTeleport;
	private bool m_selected;
	private GameObject m_selectedObj;
	private Rigidbody2D m_selectedRigBody;
	private int m_teleportations;
	private float m_ropeBreakForce = 50;
	private RagdollPart m_ragdollPart;
	private bool m_baloonCountInced;
	private Vector3 m_cachedPos = Vector3.zero;
	private bool m_isSuckingInTeleport = true;

	const float MAX_DELAY = 0.3f;
	/// <summary>
	/// Counts down from 0.3 s in Update; hooking is refused until it drops below zero.
	/// </summary>
	private float m_delay = MAX_DELAY;

	private Vector3 m_prevTouchPos = new Vector3();

	RagdollPartPositionHelper m_posHelper;

	private float maxDst;

	protected override void Start(){
		base.Start();

		m_game = Game.instance;
		m_aliveParts = Game.instance.GetRagdoll().GetPartsOfRagdoll(true);

		m_startGO.SetActive(true);
		m_ballonGO.SetActive(false);

		// Two sorting slots per balloon: with ID 0 the image is at 20 and the face at 21, and with
		// ID 1 they are at 22 and 23.
		m_balloon.transform.Find("img").GetComponent<SpriteRenderer>().sortingOrder = 20 + BALOON_ID*2;
		m_balloon.transform.Find("img/face").GetComponent<SpriteRenderer>().sortingOrder = 20 + BALOON_ID*2+1;
		m_lastRope = transform.Find("GameObject/rope/rope3");
		m_ropePos = transform.Find("GameObject/balloon/rope_pos");

		Transform roperoot = transform.Find("GameObject/rope");
		// Each rope segment gets the same break force of 50 that the hook joint gets later, so all
		// links of the chain snap at one threshold.
		for (int i = 0; i < roperoot.childCount; i++) {
			roperoot.GetChild(i).GetComponent<HingeJoint2D>().breakForce = m_ropeBreakForce;	
		}
		
		m_game.AddBaloon(this);

		m_aimObj = m_balloon;
	}

	private void OnDestroy() {
		RemoveBaloon();	

		Game.instance.RemoveBaloon(this);
		StopAllCoroutines();
		PositionHelper(false);

		// Also reached through RemoveBaloon above; the m_baloonCountInced flag keeps the balloon
		// count on the part from being decremented twice.
		OnMyJointBreak();

		if(Game.state == "play"){
			Achievement263.AddPop();
		}		
	}

	private void OnMyJointBreak(){
		// The flag pairs this decrement with the single increment made when hooking a ragdoll
		// part.
		if(m_ragdollPart != null && m_baloonCountInced){
			m_ragdollPart.baloonsCount--;
			m_baloonCountInced = false;
		}

		if(m_ragdollPart != null){
			Achievement264.RemovePart(m_ragdollPart);	
		}
		
		if(m_hookedBody != null){
			Fish f = m_hookedBody.GetComponent<Fish>();
			if(f){
				Achievement264.RemoveFish(f, false);	
			}

			MonstroSensor monstroSensor = m_hookedBody.GetComponent<MonstroSensor>();
			if(monstroSensor){
				Achievement264.RemoveMonster(monstroSensor, false);	
			}

			Goblin goblin = m_hookedBody.GetComponent<Goblin>();
			if(goblin){
				Achievement264.RemoveGoblin(goblin, false);	
			}

			HM_Bomb hmBompb = m_hookedBody.GetComponent<HM_Bomb>();
			if(hmBompb){
				Achievement264.RemoveBomb(hmBompb, false);	
			}

			if(m_hookedBody.gameObject.tag == "spider" ){
				Achievement264.RemoveSpider(m_hookedBody.gameObject, false);	
			}
		}
	}

	private void RemoveBaloon(){
		OnMyJointBreak();

		if(m_hookedBody != null){
			DestoryPositionHelper();

			if(m_hookedBody.gameObject.tag == "water_fish"){
				m_hookedBody.GetComponent<Fish>().SetOnBaloon(false, null);
			}else if(m_hookedBody.gameObject.tag == "spider"){
				m_hookedBody.GetComponent<Spider>().SetOnBaloon(false, false);
			}
		}
	}

    /// <summary>
    /// Shared across balloons so that only one balloon at a time holds the free-hand outline.
    /// </summary>
    private static HM_Balloon m_selectedBalloon = null;

	protected override void Update(){
		base.Update();

		m_delay -= Time.deltaTime;

		if(GUIManager.instance.isHandModeWeaponsGUIShowing){
			Outline.instance.Hide();	
			return;
		} 

		// Touch world position is shifted 2 units toward the centre line: x = 5 becomes 3, x = -1
		// becomes 1, and x = 0 becomes 2.
		m_mousePos = m_prevTouchPos;
		if(Input.touchCount > 0){
			m_mousePos = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
		} 

		if(m_mousePos.x > 0){
			m_mousePos.x -= 2;	
		}else{
			m_mousePos.x += 2;
		}

		m_mousePos.z = 0;

		if(!m_isHooked){
			UpdatePos();
			UpdateObjUnderBalloon();
			UpdateHook();
		}else{
	        UpdateInTeleport();
			UpdateDelete();
			UpdateSelection();
		}

		UpdatePushOutTeleport();
		
		// A joint Destroyed by a break reads as null here; clearing the list makes the detach run
		// only once.
		for (int i = 0; i < m_ropeJoints.Count; i++) {
			if(m_ropeJoints[i] == null){
				m_ropeJoints.Clear();
				RemoveBaloon();	
				m_hookedBody = null;
				break;
			}
		}	
	}

	bool m_broken;
	
	/// <summary>
	/// maxDst only ever grows. When the spacing between the two marker transforms first exceeds
	/// 0.95, the rope is cut once, and m_broken stops any further checks.
	/// </summary>
	void FixedUpdate(){ 
		if(!m_broken){   
			float distance = Vector3.Distance(m_pos2.position, m_pos1.position);
			if(distance > maxDst){ 
				maxDst = distance;

				if(maxDst > 0.95f){
					m_broken = true;
					BreakRope();
				}
			}
		}
	}

    private void UpdateSelection()
	{
		if (m_poped)
		{ 
			return;
		} 

		if(HM_WeaponCreater.instance != null && HM_WeaponCreater.instance.currentWeaponType == HM_WeaponType.FREE_HAND){
			if(m_balloon.GetComponent<PolygonCollider2D>().bounds.Contains(m_mousePos)){  
                // A balloon claims the outline only if no other balloon holds it, and it releases
                // the outline only if it is the holder.
                if (m_selectedBalloon == null || m_selectedBalloon == this)
                {
                    Outline.instance.ShowHandModeObj(gameObject, true);
                    m_selectedBalloon = this;
                }
            }else if(m_selectedBalloon == this){
                Outline.instance.Hide();
                m_selectedBalloon = null;
            }
		}   
	}

	private void UpdateDelete(){
		if(Input.GetMouseButtonDown(0) &&  HM_WeaponCreater.instance != null && HM_WeaponCreater.instance.currentWeaponType == HM_WeaponType.FREE_HAND){
		    if (m_selectedBalloon == this)
            {
                // Bounds is the collider's axis-aligned box, so a tap near a corner outside the
                // polygon still counts.
                if (m_balloon.GetComponent<PolygonCollider2D>().bounds.Contains(m_mousePos))
                {
                    Pop();
                }
            }
		}
	}

	public void Pop(){
		// Calls on an unhooked or already popped balloon do nothing, which prevents a second
		// effect and a second destroy request.
		if(m_isHooked && !m_poped){	
			m_poped = true;
			GameObject fx = Instantiate(m_popFXPrefab, m_balloon.transform.position, new Quaternion(), null) as GameObject;	

			Outline.instance.Hide();
			HM_WeaponCreater.instance.DestoryWeapon(gameObject);

			if(m_hookedBody != null && m_posHelper != null){
				Destroy(m_posHelper); 
			}

            SoundManager.PlayBaloonPop(1f);
        }
	}

	public bool poped {
		get {
			return m_poped;
		}
	}

	public bool isHooked {
		get {
			return m_isHooked;
		}
	}

	private void UpdateObjUnderBalloon(){ 
		Vector3 origin = transform.position;
		origin.z = -1;

		int mask = LayerMask.GetMask("bulletCollisionWithWeapon", "ragdoll", "bullet", "hide_weapon", "bullet_ignore_ragdoll");

		// The ray starts at z = -1 and runs 2 units along +z through the sprite plane, so it finds
		// everything under the point. Later hits overwrite earlier ones, so the last qualifying
		// hit wins. If there are hits but none qualify, the previous selection stays.
		RaycastHit2D[] results = Physics2D.RaycastAll(origin, new Vector3(0, 0, 1), 2, mask);
	
		if(results.Length > 0){
			for (int i = 0; i < results.Length; i++) {
				Rigidbody2D body = results[i].collider.GetComponent<Rigidbody2D>();

				RagdollPart rPart = results[i].collider.GetComponentInParent<RagdollPart>(); 

				bool isHalthControll = results[i].collider.GetComponentInParent<HM_IsCanBeHold>() != null;

				if(body != null){ 
					if(rPart != null){
						Outline.instance.ShowRagdollPart(rPart.GetPartType());
						m_selectedObj = rPart.gameObject;
						m_selectedRigBody = body;
					}else{
						if(isHalthControll){ 
							HM_BaseWeapon weapon = body.GetComponentInParent<HM_BaseWeapon>();
							if(weapon != null){
								Outline.instance.ShowHandModeObj(weapon.gameObject, false);
								m_selectedObj = weapon.gameObject;
								m_selectedRigBody = body;
							} 
						}
					} 
				}
			}
		}else{
			Outline.instance.Hide();
			m_selectedObj = null;
		}
	}

	private void UpdateHook(){
		if(!IsCanBeBought()) return;
		if(!isCanAttack()) return;

		bool initAttack = false;

		// Hooking needs two or more touches, the spawn delay used up and an object under the
		// balloon.
		initAttack =  Input.touchCount > 1; 

		if(initAttack && m_delay < 0 && m_selectedObj != null){ 
			BALOON_ID++;
			
			UISounds.PlayPlaceWeapon();
			// For this type the joint targets the "Bugs" child rather than the selected object
			// itself.
			if(m_selectedObj.GetComponentInParent<HM_Monstro>() != null){
				m_hookedObj = m_selectedObj.transform.Find("Bugs").gameObject; 
			}else{
				m_hookedObj = m_selectedObj.gameObject;
			}

			// The replacement balloon becomes the current weapon, so the user can place another
			// one while this one stays hooked.
			GameObject weapon = HM_WeaponCreater.instance.CreateWeapon(HM_WeaponType.BALLOON, true);
			weapon.name = "balloon";
			HM_WeaponCreater.instance.SetCurrentWeapon(weapon);

			m_startGO.SetActive(false);
			m_ballonGO.SetActive(true); 

			m_ballonGO.transform.position = m_mousePos;
		 
			m_isHooked = true;
			m_hookedBody = m_selectedRigBody;

			// The hinge sits on the anchor's object with both anchors at (0, -0.5). It is added to
			// m_ropeJoints so that the null check in Update and BreakRope also cover it.
			m_joint = m_anchor.gameObject.AddComponent<HingeJoint2D>(); 
			m_joint.anchor = new Vector2(0, -0.5f);
			m_joint.connectedAnchor = new Vector2(0, -0.5f);

			m_joint.connectedBody = m_hookedBody;
			m_joint.enabled = true;

			// Negative gravity makes the balloon float up and pull the hooked body.
			m_balloon.GetComponent<Rigidbody2D>().gravityScale = -2.5f;

			
			m_joint.breakForce = m_ropeBreakForce;
			m_ropeJoints.Add(m_joint);

			m_ragdollPart = m_hookedBody.GetComponent<RagdollPart>();
			if(m_ragdollPart != null){
				// The helper on the part is pointed at the anchor transform; PositionHelper and
				// DestoryPositionHelper toggle or remove it later.
				m_posHelper = m_ragdollPart.gameObject.AddComponent<RagdollPartPositionHelper>();
				m_posHelper.m_targetTransform = m_anchor.transform;

				m_ragdollPart.baloonsCount ++;
				m_baloonCountInced = true;

				Achievement264.AddPart(m_ragdollPart);
			}

			Fish f = m_hookedBody.GetComponent<Fish>();
			if(f){
				Achievement264.AddFish(f);
			}

			MonstroSensor monstroSensor = m_hookedBody.GetComponent<MonstroSensor>();
			if(monstroSensor){
				Achievement264.AddMonster(monstroSensor);
			}

			Goblin goblin = m_hookedBody.GetComponent<Goblin>();
			if(goblin){
				Achievement264.AddGoblin(goblin);
			}

			HM_Bomb hmBompb = m_hookedBody.GetComponent<HM_Bomb>();
			if(hmBompb){
				Achievement264.AddBomb(hmBompb);
			}

			// Only the TargetJoint2D component is removed, so the balloon is no longer pinned
			// while the hinge on the same object stays.
			Destroy(m_anchor);

			if(m_selectedObj.gameObject.tag == "water_fish"){
				m_selectedObj.GetComponent<Fish>().SetOnBaloon(true ,m_ropePos);
			}else if(m_selectedObj.tag == "spider"){
				m_selectedObj.transform.Find("spider").GetComponent<Spider>().SetOnBaloon(true, false);
				Achievement264.AddSpider(m_selectedRigBody.gameObject);
			}else if(m_selectedObj.GetComponentInParent<HM_Monstro>() != null){
				m_selectedObj.GetComponentInParent<HM_Monstro>().SetOnBaloon();
			}

			Buy();
		}
	}

	private void UpdatePos(){
		if(Time.timeScale > 0){
			transform.position = m_mousePos; 			
		}		
	}

	private void UpdateInTeleport(){
		if(m_isInTeleport) return;

		// Suction is switched off for 0.5 s after a teleport so the balloon is not pulled straight
		// back.
		if(!m_isSuckingInTeleport) return;

		if(!TeleportManager.instance.IsTeleportExist()){
			return;
		}

		if(hookedObj != null && Game.instance.GetRagdoll() != null){
			GameObject destObj = hookedObj;

			if(destObj.tag == "Player"){
				// A non-box player part is replaced by part type 6 as the point whose position is
				// checked.
				if(!destObj.GetComponent<RagdollPart>().IsBoxPartType()){
					destObj = m_game.GetRagdoll().GetPartByType(6).gameObject;
				}
			}

			if(!Game.instance.IsInCenterArea(destObj.transform.position)){

				GameObject teleport = GetCurrTeleport(destObj);

				// Force of 10 toward a point at (-5, -1.5) in the nearest teleport's local space,
				// applied only while the object is outside the centre area.
				Vector3 dir = teleport.transform.TransformPoint(new Vector3(-5, -1.5f, 0)) - m_balloon.transform.position;
				dir.Normalize();
		
				m_balloon.GetComponent<Rigidbody2D>().AddForce(dir * 10, ForceMode2D.Force);
			}
		}
	}

	private void UpdatePushOutTeleport(){
		if(!m_isSuckingInTeleport){
			GameObject teleport = GetCurrTeleport(gameObject);
			Vector3 dir = teleport.transform.TransformPoint(new Vector3(1, 0, 0)) - m_balloon.transform.position;
			dir.Normalize();
		}
	}

	private GameObject GetCurrTeleport(GameObject targetObj){
		GameObject[] teleports = TeleportManager.instance.teleports;
		// Compares only the first two teleports; on a tie the second one is returned.
		if(Vector3.Distance(targetObj.transform.position, teleports[0].transform.position) < 
			Vector3.Distance(targetObj.transform.position, teleports[1].transform.position)
		){
			return teleports[0];
		}else{
			return teleports[1];
		}
	}

	public void CachePosition(){
		if(hookedObj != null){
			// Offset of the balloon root from the hooked object, used by TeleportationoOnObject to
			// keep the same spacing at the destination.
			m_cachedPos = transform.position - hookedObj.transform.position;	
		}
	}


	public void RopeBreak(){
		DestoryPositionHelper();
		m_isBreak = true;
		m_hookedObj = null;

		PositionHelper(false);
	}

	public void TeleportationSingle(Vector3 pos){
		if(m_hookedObj != null) {return;}

		// Subtracting the balloon's local offset puts the balloon body, not the root, at pos.
		transform.position = pos - m_balloon.transform.localPosition;
		m_teleportations ++;
		Achievement260.AddBaloon(this);
	}

	public void TeleportationoOnObject(Vector3 pos){
		transform.position = m_cachedPos + pos;

		// The rope is made nearly unbreakable during the jump, and EndTeleportation restores the
		// break force of 50 after 0.2 s.
		SetJointsBreakForce(999999);
		
		m_isInTeleport = true;
		m_isSuckingInTeleport = false;
		StartCoroutine(EndTeleportation());
		StartCoroutine(ReturnSickingInTeleport());
		Debug.Log("teleportation");
		m_teleportations ++;
		Achievement260.AddBaloon(this);
	}
 
	public void PositionHelper(bool val){
		RagdollPartPositionHelper[] helpers = GetComponentsInChildren<RagdollPartPositionHelper>();
		for (int i = 0; i < helpers.Length; i++) {
			helpers[i].active = val;
		}

		if(m_posHelper != null){
			m_posHelper.active = val;
		}
	}

	private void DestoryPositionHelper(){
		RagdollPartPositionHelper[] helpers = GetComponentsInChildren<RagdollPartPositionHelper>();
		for (int i = 0; i < helpers.Length; i++) {
			Destroy(helpers[i]);
		}

		if(m_posHelper != null){
			Destroy(m_posHelper);
		}
	}


	private IEnumerator ReturnSickingInTeleport(){
		yield return new WaitForSeconds(0.5f);
		m_isSuckingInTeleport = true;
	}

	private IEnumerator EndTeleportation(){
		yield return new WaitForSeconds(0.2f);
		m_isInTeleport = false;
		Transform t = transform.Find("GameObject/rope");

		SetJointsBreakForce(m_ropeBreakForce);
	}

	private void SetJointsBreakForce(float force){
		Transform t = transform.Find("GameObject/rope");
		HingeJoint2D[] joints = t.GetComponentsInChildren<HingeJoint2D>();

		for (int i = 0; i < joints.Length; i++) {
			joints[i].breakForce = force;
		}
	}

	public Vector2 GetPhysPos(){
		return m_balloon.transform.position;
	}

	public GameObject hookedObj {
		get {
			return m_hookedObj;
		}
	}

	public bool isBreak {
		get {
			return m_isBreak;
		}
	}

	public int teleportations {
		get {
			return m_teleportations;
		}
	}

	public void BreakRope(){
		// Destroyed joints read as null on a later frame, which starts the detach path in Update.
		foreach (HingeJoint2D j in m_ropeJoints) {
			Destroy(j);
		}
	}

	public Sprite GetSpr(){
		return m_balloon.transform.Find("img").GetComponent<SpriteRenderer>().sprite;
	}
}
