/*
 * Manages up to two linked teleports and moves the ragdoll, its rocket and loose projectiles from
 * one teleport's anchor to its partner's. Sensors call NeedTeleportation, which only records the
 * request; the next FixedUpdate outside build state runs Teleportation. Teleportation moves the
 * parts, mutes both ragdoll sensors and arms two timers that UpdateSensors counts down: after 0.01
 * s the stored exit velocity is applied, and after 0.1 s the sensors react again. TeleportOther
 * and TeleportBullets move single objects at once, sending them out along the target side's facing
 * with a clamped speed and playing the in and out animations.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Класс отвечает за создание и телепортацию телепортаций
/// </summary>
public class TeleportManager : MonoBehaviour {
	/// <summary>
	/// Set in Start, so instance returns null until this component has started.
	/// </summary>
	private static TeleportManager m_instance = null;

	[SerializeField] private GameObject 					m_teleportPref;
	public GameObject 								m_cubePrefab;

	/* Medieval data */
	[Space(10)]
	[Header("medieval")]
	[SerializeField] private GameObject 					m_medievalTeleportPref;

	/// <summary>
	/// Holds the pair in creation order; slots are filled by GetTeleport and are not cleared by
	/// RemoveTeleport.
	/// </summary>
	private GameObject[] 									m_arrTeleport 		= new GameObject[2];
	/// <summary>
	/// Number of registered teleports; while teleports are added it is also the next free index in
	/// m_arrTeleport.
	/// </summary>
	private int 											m_teleportCount 	= 0;
	/// <summary>
	/// Ragdoll exit speed is clamped between m_minTeleportSpeed and this value; single objects use
	/// a separate 8 to 12 range.
	/// </summary>
	private int 											m_maxTeleportSpeed 	= 15;
	private int 											m_minTeleportSpeed 	= 10;

	private GameObject 										m_cube;

	private CrossbowBoltManager 							m_crossbowManager;
	private RocketBulletManager 							m_rocketManager;

	private Ragdoll 										m_ragdoll;

	private float 											m_maxDelay 			= 0.5f;
	private float 											m_currDelay 		= 0.0f;

	private bool 											m_needCube 			= false;

	private Vector3 										m_cubePos;
	private int 											m_cubePlace;

	/// <summary>
	/// Set by NeedTeleportation and cleared by the next FixedUpdate before it calls Teleportation.
	/// </summary>
	private bool 											m_needTeleportation = false;
	private GameObject 										m_startTeleport;
	private GameObject 										m_partOfBodyOnTeleport;

	private GameObject 										m_targetTeleport;

	/// <summary>
	/// Living parts captured by Teleportation; UpdateSensors reuses this list when it applies the
	/// exit velocity.
	/// </summary>
	private List<RagdollPart>								m_arrNotDeadPartOfRagdoll;

	/// <summary>
	/// Holds the exit velocity of the last part handled in Teleportation's loop, and every part
	/// later gets this one value.
	/// </summary>
	private Vector2 										m_speed 			= new Vector2();
	/// <summary>
	/// Unit vector for the target's grid placement: 1 up, 2 right, 3 left, 4 down.
	/// </summary>
	private Vector2 										m_directon 			= new Vector2();

	/// <summary>
	/// UpdateSensors counts down m_returnSensorDelay and m_returnJointsDelay only while the
	/// matching flag is true.
	/// </summary>
	private bool 											m_needUpdateSensor 	= false;
	private bool 											m_needJointsUpdate 	= false;

	private float 											m_returnJointsDelay = -1.0f;
	private float 											m_returnSensorDelay = -1.0f;

	/// <summary>
	/// Sideways offset added to m_directon in TeleportBullets, carrying part of the incoming motion
	/// across the exit direction.
	/// </summary>
	private Vector2 										addVecAgle = new Vector2();

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () {
		// Keeps the manager across scene loads; both weapon managers are looked up once, on the
		// object named Managers.
		DontDestroyOnLoad(this);
		m_crossbowManager = GameObject.Find("Managers").GetComponent<CrossbowBoltManager>();
		m_rocketManager = GameObject.Find("Managers").GetComponent<RocketBulletManager>();

		m_instance = this;
	}
	
	void FixedUpdate () {
		if(Game.state == "build")
			return;
		
		// Timers advance before a pending teleport runs, so a teleport started in this step begins
		// its countdown on the next step.
		UpdateSensors();

		if(m_needTeleportation){
			m_needTeleportation = false;
			Teleportation(m_startTeleport);
		}
	}

	public GameObject GetTeleport(bool isDungeon)
	{
		// Instantiates the dungeon or normal prefab and stores it in the next slot. The second
		// teleport switches to its teleport2 child for animation, and the first uses teleport1 and
		// gets SetAsFirst. Needs a free slot (IsTeleportAvailable true), since the array holds
		// only two.
		GameObject newTeleport = null;

		if(isDungeon)
		{
			newTeleport = Instantiate(m_medievalTeleportPref);
		}
		else
		{
			newTeleport = Instantiate(m_teleportPref);
		}
		
		newTeleport.GetComponent<BaseWeapon>().isDungeon = isDungeon;

		m_arrTeleport[m_teleportCount] = newTeleport;
		m_teleportCount++;


		if(m_teleportCount == 2)
		{
			newTeleport.transform.Find("teleport1").gameObject.SetActive(false);
			newTeleport.transform.Find("teleport2").gameObject.SetActive(true);

			newTeleport.GetComponent<Teleport>().SetCurrTeleportAnim(newTeleport.transform.Find("teleport2").gameObject);
		}
		else
		{
			newTeleport.GetComponent<Teleport>().SetCurrTeleportAnim(newTeleport.transform.Find("teleport1").gameObject);
			newTeleport.GetComponent<Teleport>().SetAsFirst();
		}
		return newTeleport;
	}


	public void RemoveTeleport(GameObject _currTeleport)
	{
		// When two teleports existed, removing one also deletes its partner through PlacementGrid.
		m_teleportCount--;
		if(m_teleportCount == 1)
		{
			GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().DeleteObject(GetOtherTeleport(_currTeleport));
		}
	}

	public GameObject[] teleports{
		get { return m_arrTeleport; }
	}


	/// <summary>
	/// Есть ли возможность создать ещё одну телепорта
	/// </summary>	
	public bool IsTeleportAvailable(){
		if(m_teleportCount < 2)
			return true;
		
		return false;
	}

	/// <summary>
	/// Есть ли хотябы одна телепортация
	/// </summary>	
	public bool IsTeleportExist(){
		if(m_teleportCount > 0)
			return true;
		
		return false;
	}

	/// <summary>
	/// Проверяет, является ли объект телепортацией
	/// </summary>	
	/// <param name = "type"> Объект </param>	
	public bool IsTeleport(int type){
		if(type == 8 || type == 63)
			return true;
		
		return false;
	}

	/// <summary>
	/// Получине второго телепорта
	/// </summary>	
	/// <param name = "_teleport"> Известный телепорт </param>	
	public GameObject GetOtherTeleport(GameObject _teleport){
		// Compared by reference. Returns null when the object is in neither slot, and callers
		// below use the result unchecked, so the start teleport must be one of the pair.
		if(m_arrTeleport[0] == _teleport)
			return m_arrTeleport[1];

		if(m_arrTeleport[1] == _teleport)
			return m_arrTeleport[0];

		return null;
	}

	/// <summary>
	/// Намерение телепортироваться
	/// </summary>	
	/// <param name = "_startTeleport"> Телепорт </param>	
	public void NeedTeleportation(GameObject _startTeleport, GameObject _partOfBody){
		// Only records the request. A second call before the next FixedUpdate overwrites both the
		// start teleport and the body part.
		m_startTeleport = _startTeleport;
		m_needTeleportation = true;
		m_partOfBodyOnTeleport = _partOfBody;
	}

	/// <summary>
	/// Телепортация рагдолла
	/// </summary>	
	/// <param name = "_startTeleport"> Телепорт из которого выходит рагдолл </param>	
	public void Teleportation(GameObject _startTeleport)
	{
		// Moves the living ragdoll parts, and the rocket when needed, to the partner's anchor,
		// then mutes both sensors and arms the timers handled by UpdateSensors.
		Achievement26.Reset();

		m_ragdoll = GameObject.Find("ragdoll").GetComponent<Ragdoll>();

		//////////////////////////////////////////////////////////
		m_targetTeleport = GetOtherTeleport(_startTeleport);
		Teleport startTeleportScript = _startTeleport.GetComponent<Teleport>();
		Teleport targetTeleportScript = m_targetTeleport.GetComponent<Teleport>();

		targetTeleportScript.PlaySoundOut();

		targetTeleportScript.state = 0;

		Vector2 startTeleportPosition = (Vector2)_startTeleport.transform.Find("anchor").transform.position;
		Vector2 targetTeleportPosition = (Vector2)m_targetTeleport.transform.Find("anchor").transform.position;

		m_arrNotDeadPartOfRagdoll = GameObject.Find("ragdoll").GetComponent<Ragdoll>().GetPartsOfRagdoll(false);

		// With no living parts, game mode 3 or the pre_fatality state still teleports the parts of
		// types 6, 7 and 8.
		if(m_arrNotDeadPartOfRagdoll.Count == 0){
			if(GameMode.GetGameMode() == 3 ||
			   Game.state == "pre_fatality"){
				m_arrNotDeadPartOfRagdoll.Add(m_ragdoll.GetPartByType(6));
				m_arrNotDeadPartOfRagdoll.Add(m_ragdoll.GetPartByType(7));
				m_arrNotDeadPartOfRagdoll.Add(m_ragdoll.GetPartByType(8));
			}
		}
		m_rocketManager.ChangeTarget(_startTeleport);

		Vector2 vec = new Vector2();
		Quaternion rotate = Quaternion.identity;
		int deltaAngle = 0;

		// toSide picks the exit direction and angle; fromSide is only checked for placement 4 to
		// count an achievement.
		int toSide = m_targetTeleport.GetComponent<GridElement>().GetMyPlacement();
		int fromSide = _startTeleport.GetComponent<GridElement>().GetMyPlacement();

		if(_startTeleport.GetComponent<Teleport>().isDungeon)
		{
			_startTeleport.GetComponent<Teleport>().SetInTriger();
			m_targetTeleport.GetComponent<Teleport>().SetOutTriger();
		}

		if(fromSide == 4)
		{
			Achievement18.Progress();
		}

		// A placement outside 1 to 4 keeps m_directon from the previous teleport and leaves
		// deltaAngle at 0.
		switch(toSide)
		{
		case 1:
			m_directon.Set(0, 1);
			deltaAngle = 0;
			break;
		
		case 4:
			m_directon.Set(0, -1);
			deltaAngle = -180;
			break;
		
		case 2:
			m_directon.Set(1, 0);
			deltaAngle = -90;
			break;
		
		case 3:
			m_directon.Set(-1, 0);
			deltaAngle = 90;
			break;
		}

		GameObject rocket = GameObject.Find("ragdoll").GetComponent<Ragdoll>().rocket;

		//телепортируем рагдолл
		if(NeedPortRagdol()){

			List<Fish> fishes = new List<Fish>();

			for(int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
			{
				if(GameMode.IsHandMode())
				{
					RagdollPart part = m_arrNotDeadPartOfRagdoll[i];
						List<Fish> fishInPart = new List<Fish>(part.gameObject.GetComponentsInChildren<Fish>());
						fishes.AddRange(fishInPart);
				}

				if(m_ragdoll.isInDeathRay)
				{
					m_arrNotDeadPartOfRagdoll[i].rigidbody.constraints = RigidbodyConstraints2D.None;
				}

				// Keeps the part's speed but points it along the exit direction, clamped to 10 to
				// 15. A part moving at 20 leaves at 15 and one at 3 leaves at 10. A resting part
				// stays at zero, because Normalize leaves a zero vector at zero.
				m_speed = m_arrNotDeadPartOfRagdoll[i].rigidbody.velocity.magnitude * m_directon;

				if(m_speed.magnitude > m_maxTeleportSpeed){
					m_speed.Normalize();
					m_speed *= m_maxTeleportSpeed;
				}

				if(m_speed.magnitude < m_minTeleportSpeed){
					m_speed.Normalize();
					m_speed *= m_minTeleportSpeed;
				}

				Achievement211.Inc(m_arrNotDeadPartOfRagdoll[i].goblinsCount);

				vec = startTeleportPosition - (Vector2)m_arrNotDeadPartOfRagdoll[i].transform.position;

				// p1 and p2 are the same point, so dist is a zero vector rotated and shifted back
				// to targetTeleportPosition, and each part lands on the target anchor.
				Vector2 p1 = targetTeleportPosition;
				Vector2 p2 = targetTeleportPosition;

				rotate = Quaternion.AngleAxis(deltaAngle, Vector3.forward);

				Vector2 dist = p1-p2;
				dist = (Vector2) (rotate * dist);
				dist += p2;

				// Balloon positions are cached before the part moves and are given the new
				// position afterwards.
				List<HM_Balloon> balloons = Game.instance.GetBalloonsOnObj(m_arrNotDeadPartOfRagdoll[i].gameObject);
				balloons.ForEach(x =>
				{
					x.CachePosition();
				});

				m_arrNotDeadPartOfRagdoll[i].rigidbody.position = dist;

				balloons.ForEach(x =>
				{
					x.TeleportationoOnObject(dist);
				});
			}

			if(GameMode.IsHandMode())
			{
				foreach(Fish f in fishes)
				{
					Achievement311.Progress(f.gameObject);
				}
			}

			if(m_ragdoll.inScale){
				m_ragdoll.PositionHelperOn(false);
				m_ragdoll.ResetTeleportDelayForScale();
			}
		
			m_ragdoll.SilentUpdateDeltaPos();	
		}

		//телепортируем ракету
		if(NeedPortRocket()){
			// The rocket jumps to the target anchor and its Barrel is turned toward the exit side.
			Barrel barrelScript = rocket.GetComponent<Barrel>();

			rocket.transform.position = targetTeleportPosition;
			Achievement50.Progress();

			switch(toSide)
			{
			case 1:
				barrelScript.ChangeDirection(Vector2.up, 1);
				break;
			
			case 4:
				barrelScript.ChangeDirection(-Vector2.up, 3);
				break;
			
			case 2:
				barrelScript.ChangeDirection(Vector2.right, 0);
				break;
			
			case 3:
				barrelScript.ChangeDirection(-Vector2.right, 2);
				break;
			}
		}

		// Both sensors ignore the ragdoll until UpdateSensors clears the flag 0.1 s later, so
		// parts that arrive inside the exit sensor do not request a teleport back.
		for(int i = 0; i < m_arrTeleport.Length; i++){
			m_arrTeleport[i].transform.Find("teleportWalls").Find("sensor").gameObject.GetComponent<TeleportSensor>().m_ignoreRagdoll = true;
		}


		m_needUpdateSensor = true;
		m_needJointsUpdate = true;

		// Velocity is reapplied after 0.01 s, before the sensors resume at 0.1 s.
		m_returnJointsDelay = 0.01f;
		m_returnSensorDelay = 0.1f;

		if(m_ragdoll.isInDeathRay){
			m_ragdoll.deathRay.GetComponent<DeathRay>().StopDealDamage();
		}

		if(m_ragdoll.isOnFish){
			m_ragdoll.fish.transform.position = targetTeleportPosition;
		}

		Goblin[] goblins = m_ragdoll.GetComponentsInChildren<Goblin>();
		for(int i = 0; i < goblins.Length; i++)
		{
			goblins[i].SwapTrailsBegin();
			goblins[i].SwapTrailsEnd();
		}

		Achievement29.Progress();
		Achievement78.Progress(8);

		Achievement210.Complete();

		// The start teleport plays its in animation and the target plays out; ReturnAnim resets
		// both after 0.5 s.
		ChangeAnim(_startTeleport, 2, true);
		ChangeAnim(GetOtherTeleport(_startTeleport), 3, true);

		if(HM_WeaponCreater.instance.currentWeapon != null &&
			HM_WeaponCreater.instance.currentWeaponType == HM_WeaponType.MACE)
		{
			HM_Mace mace = HM_WeaponCreater.instance.currentWeapon.GetComponent<HM_Mace>();
			if(mace.isInHold)
			{
				mace.ResetHold();
			}
		}
	}

	bool IfPartOfBodyOnRoket()
	{
		// True when the part that touched the teleport is the one attached to the rocket's Barrel.
		GameObject partConnectedToBarrel = m_ragdoll.rocket.GetComponent<Barrel>().connectedPart;
		if(m_partOfBodyOnTeleport == partConnectedToBarrel){
			return true;
		}
			
		return false;
	} 

	bool NeedPortRagdol()
	{
		// Skips the ragdoll only when it rides the rocket, the attached part is dead and that part
		// touched the teleport; in that case NeedPortRocket returns true and the rocket moves
		// instead.
		bool needPort = true;
		if(m_ragdoll.isOnRocket && m_ragdoll.rocket.GetComponent<Barrel>().connectedPart .GetComponent<RagdollPart>().isDead && IfPartOfBodyOnRoket()){
			return false;
		}
		return needPort;
	}	

	bool NeedPortRocket()
	{
		// Moves the rocket only when the ragdoll is on it, except when the attached part is dead
		// and some other part touched the teleport.
		if(m_ragdoll.isOnRocket && m_ragdoll.rocket.GetComponent<Barrel>().connectedPart .GetComponent<RagdollPart>().isDead && !IfPartOfBodyOnRoket())
			return false;

		if(!m_ragdoll.isOnRocket)
			return false;
		
		return true;
	}

	/// <summary>
	/// Обновление сенсоров
	/// </summary>	
	private void UpdateSensors(){
		// Each timer drops by Time.deltaTime, which is the fixed step inside FixedUpdate, and
		// fires once when it goes below zero.
		if(m_needUpdateSensor){
			m_returnSensorDelay -= Time.deltaTime;
			if(m_returnSensorDelay < 0.0f){
				m_needUpdateSensor = false;

				for(int i = 0; i < m_arrTeleport.Length; i++){
					m_arrTeleport[i].transform.Find("teleportWalls").Find("sensor").gameObject.GetComponent<TeleportSensor>().m_ignoreRagdoll = false;
				}
			}
		}

		if(m_needJointsUpdate){
			m_returnJointsDelay -= Time.deltaTime;
			if(m_returnJointsDelay < 0.0f){
				m_needJointsUpdate = false;

				//телепортируем обратно
				if(NeedPortRagdol()){
					for(int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
						m_arrNotDeadPartOfRagdoll[i].rigidbody.velocity = m_speed;
				}
			}
		}
	}

	/// <summary>
	/// Телепортация отдельных объектов
	/// </summary>	
	/// <param name = "_object"> Объект </param>
	/// <param name = "_startTeleport"> Телепорт </param>
	public void TeleportOther(GameObject _object, GameObject _startTeleport){
		// Moves one object straight to the target anchor and sends it along the exit direction at
		// its speed clamped to 8 to 12. The object must carry a RagdollPart.
		Rigidbody2D rigidbody = _object.GetComponent<Rigidbody2D>();
		float speed = 0.0f;

		if(rigidbody)
		{
			speed = rigidbody.velocity.magnitude;
		}

		// A resting body gets 8 and one moving at 20 gets 12. Without a rigidbody the value is
		// never applied.
		if(speed < 8)
			speed = 8.0f;
		
		if(speed > 12)
			speed = 12.0f;

		/////////////////////////////////////////////

		m_targetTeleport = GetOtherTeleport(_startTeleport);

		Vector2 targetTeleportPosition = (Vector2)m_targetTeleport.transform.Find("anchor").transform.position;

		_object.GetComponent<RagdollPart>().TeleportBalloon(targetTeleportPosition);

		_object.transform.position = targetTeleportPosition;

		SetDirection();

		if(rigidbody)
		{
			_object.GetComponent<Rigidbody2D>().velocity = m_directon * speed;
		}

		ChangeAnim(_startTeleport, 2, true);
		ChangeAnim(GetOtherTeleport(_startTeleport), 3, true);
	}


	/// <summary>
	/// Телепортация отдельных объектов
	/// </summary>	
	/// <param name = "_object"> Объект </param>
	/// <param name = "_startTeleport"> Телепорт </param>
	public void TeleportBullets(GameObject _object, GameObject _startTeleport){
		// Most branches set an ignore flag on first entry and return early if it is already set,
		// so a second trigger while the flag holds leaves the object in place.
		if(Game.state == "build")
			return;

		GameObject targetTeleport = GetOtherTeleport(_startTeleport);

		m_targetTeleport = GetOtherTeleport(_startTeleport);

		Vector2 targetTeleportPosition = (Vector2)m_targetTeleport.transform.Find("teleportWalls").Find("bulletSensor").position;
		// The exit point is one local unit along the bulletSensor's x axis. Goblins and the tagged
		// creatures below use the anchor instead.
		targetTeleportPosition = (Vector2)m_targetTeleport.transform.Find("teleportWalls").Find("bulletSensor").TransformPoint(new Vector3(1,0,0));

		if(_object.name == "suriken"){
			if(_object.GetComponent<Suriken>().ignogeTeleport)
				return;

			_object.GetComponent<Suriken>().CopyTrail();
			_object.GetComponent<Suriken>().ignogeTeleport = true;
		}
		else if(_object.name == "bolt"){
			if(_object.GetComponent<BoltCollision>().ignogeTeleport)
				return;

			_object.GetComponent<BoltCollision>().CopyTrail();
			_object.GetComponent<BoltCollision>().ignogeTeleport = true;
		}
		else if(_object.name == "rocketBullet"){
			if(_object.GetComponent<RocketBullet>().ignogeTeleport)
				return;

			_object.GetComponent<RocketBullet>().ignogeTeleport = true;
		}
		else if(_object.name == "cube"){
			if(_object.GetComponent<BulletStat>().GetIgnoreTeleport())
				return;

			Achievement31.Progress();
		
			_object.GetComponent<BulletStat>().SetIgnoreTeleport(true);
		}
		else if(_object.name == "grenade"){
			if(_object.GetComponent<BulletStat>().GetIgnoreTeleport())
				return;
			
			_object.GetComponent<GranatometBullet>().CopyTrail();

			_object.GetComponent<BulletStat>().SetIgnoreTeleport(true);
		}
		else if(_object.name == "acid"){
			if(_object.GetComponent<BulletStat>().GetIgnoreTeleport())
				return;
			
			_object.GetComponent<AcidBullet>().Teleportation();

			_object.GetComponent<BulletStat>().SetIgnoreTeleport(true);
		}
		else if(_object.name == "Bugs"){
			if(_object.GetComponent<BulletStat>().GetIgnoreTeleport())
			{
				return;
			}
			_object.transform.parent.gameObject.GetComponent<Monstro>().Teleportation(targetTeleport);

			if(GameMode.IsHandMode())
			{
				_object.transform.parent.gameObject.GetComponent<HM_Monstro>().CacheBalloonPos();
				_object.transform.parent.gameObject.GetComponent<HM_Monstro>().TeleportBalloon(targetTeleportPosition);
			}
			_object.GetComponent<BulletStat>().SetIgnoreTeleport(true);
		}
		else if(_object.name == "arbalet_bolt"){
			if(_object.GetComponent<BulletStat>().GetIgnoreTeleport())
				return;
			
			_object.GetComponent<ArbaletBolt>().SwitchTrail();
			
			_object.GetComponent<BulletStat>().SetIgnoreTeleport(true);
		}
		else if(_object.name == "goblin"){
			// Goblins without a rigidbody are not moved.
			if(_object.GetComponent<Rigidbody2D>() == null) return;

			targetTeleportPosition = (Vector2)m_targetTeleport.GetComponent<Teleport>().GetAnchorPos();
			_object.GetComponent<Goblin>().SwapTrailsBegin();
			_object.GetComponent<Goblin>().CacheBalloonPos();
			_object.GetComponent<Goblin>().TeleportBalloon(targetTeleportPosition);
		}
		else if(_object.name == "axe_1" || _object.name == "axe_2"){
			// An axe already bound to a target teleport is only reset and not moved; otherwise it
			// is bound to this target.
			if(_object.GetComponent<m_Axe>().targetTeleport != null){
				_object.GetComponent<m_Axe>().ResetTeleportation();
				return;
			}
			
			_object.GetComponent<m_Axe>().ResetTeleportation();
			_object.GetComponent<BulletStat>().SetIgnoreTeleport(true);
			_object.GetComponent<m_Axe>().ChangeTrail();
			
			_object.GetComponent<m_Axe>().targetTeleport = m_targetTeleport;

			Achievement213.Complete();
		}
		else if(_object.name == "dungeonFish"){
			// A connected fish is only marked as in the teleport and is not moved.
			if(_object.GetComponent<mFishCollider>().isConnected)
			{
				_object.GetComponent<mFishCollider>().SetInTeleport(true);
				return;
			}
			
			_object.GetComponent<mFishCollider>().ChangeTrail();
		}
		else{
			// Balloons are moved by their HM_Balloon and skip the shared placement below. Children
			// of HM_Axe or HM_Mace also return unmoved.
			if(_object.tag == "baloon")
			{
					_object.GetComponentInParent<HM_Balloon>().TeleportationSingle(m_targetTeleport.GetComponent<Teleport>().GetAnchorPos());
				return;
			}
			
			if(_object.tag == "hm_bomb"){
				targetTeleportPosition = (Vector2)m_targetTeleport.GetComponent<Teleport>().GetAnchorPos();
				
				_object.GetComponent<HM_Bomb>().CopyTrail();
				_object.GetComponent<HM_Bomb>().CachBalloonPos();
				_object.GetComponent<HM_Bomb>().TeleportBalloon(targetTeleportPosition);
				
				Achievement310.Progress(_object);
			}
			else if(_object.tag == "water_fish")
			{
				targetTeleportPosition = (Vector2)m_targetTeleport.GetComponent<Teleport>().GetAnchorPos();
				
				if(GameMode.IsHandMode())
				{
					_object.GetComponent<HM_BaseWeapon>().CachBalloonPos();
					_object.GetComponent<HM_BaseWeapon>().TeleportBalloon(targetTeleportPosition);
				}
				
				if(GameMode.IsHandMode())
				{
					if(_object.GetComponent<Fish>().inWater)
					{	
						Achievement311.Progress(_object);
					}
				}
			}
			else if(_object.tag == "spider")
			{
				targetTeleportPosition = (Vector2)m_targetTeleport.GetComponent<Teleport>().GetAnchorPos();

				if(_object.GetComponentInParent<HM_Spider>()!= null)
				{
					_object.GetComponentInParent<HM_Spider>().CachBalloonPos();
					_object.GetComponentInParent<HM_Spider>().TeleportBalloon(targetTeleportPosition);
				}
			}
			else if(_object.GetComponentInParent<HM_Axe>() != null)
			{
				return;
			}
			else if(_object.GetComponentInParent<HM_Mace>() != null)
			{
				return;
			}
			else if(_object.tag == "hm_rocket"){
				_object.GetComponent<HM_Rocket>().SwitchTail(false);
			}
			else if(_object.tag == "dagger"){
				_object.GetComponent<HM_Dagger>().SwitchTail();
			}
		}


		// Every object that did not return is placed, rotated and given a new velocity from here.
		Rigidbody2D rigidbody = _object.GetComponent<Rigidbody2D>();
		float speed = 0.0f;
		
		if(rigidbody)
		{
			speed = rigidbody.velocity.magnitude;
		}

		_object.transform.position = targetTeleportPosition;
		
		SetDirection();
		SetAddVecAngle(rigidbody);

		bool isNeedMagFallow = true;
		// Rockets leave straight along m_directon at their own speed, with no sideways offset and
		// no 8 to 12 clamp.
		if(_object.tag == "hm_rocket")
		{
			addVecAgle.Set(0f,0f);
			isNeedMagFallow = false;
			_object.GetComponent<HM_Rocket>().EnableTail();
		}

		// Example: exit side 1 gives m_directon (0,1). An incoming normalized x of 0.6 makes
		// addVecAgle (-0.6,0), so the angle is atan2(1,-0.6), about 121 degrees.
		float angle = Mathf.Atan2(m_directon.y + addVecAgle.y, m_directon.x + addVecAgle.x) * Mathf.Rad2Deg;

		if(_object.name == "bolt"){
			m_crossbowManager.UpdateAngle(_object, angle);
		}
		_object.transform.localEulerAngles = new Vector3(_object.transform.localEulerAngles.x, _object.transform.localEulerAngles.y, angle);

		// Bugs and goblins are kept at zero rotation. For Bugs the offset is negated after the
		// angle is taken, so their velocity mirrors the sideways part.
		if(_object.name == "Bugs"){
			_object.transform.localEulerAngles = new Vector3(0,0,0);
			addVecAgle *= -1;
		}
		else if(_object.name == "goblin"){
			_object.transform.localEulerAngles = new Vector3(0,0,0);
			_object.GetComponent<Goblin>().SwapTrailsEnd();

			Achievement211.Progress();
		}
		else if(_object.name == "grenade")
			_object.GetComponent<GranatometBullet>().SwapTrailsEnd();
		
		if(rigidbody){
			// Continuing the example at speed 5: (-0.6,1)*5 has length of about 5.8, below 8, so
			// it is rescaled to length 8 in the same direction.
			Vector2 normal = (m_directon + addVecAgle) * speed;
			if(isNeedMagFallow)
			{
				if(normal.magnitude < 8){
					normal.Normalize();
					normal *= 8;
				}

				if(normal.magnitude > 12){
					normal.Normalize();
					normal *= 12;
				}
			}
			_object.GetComponent<Rigidbody2D>().velocity = normal;
		}

		ChangeAnim(_startTeleport, 2, true);
		ChangeAnim(GetOtherTeleport(_startTeleport), 3, true);
	}

	void SetAddVecAngle(Rigidbody2D _rigidbody){
		// For a vertical exit the incoming normalized x, times -m_directon.y, becomes the x
		// offset. For a horizontal exit it is times m_directon.x and becomes the y offset.
		// SetDirection must run first, and without a rigidbody the offset stays zero.
		int toSide = m_targetTeleport.GetComponent<GridElement>().GetMyPlacement();
		addVecAgle.Set(0,0);

		if(_rigidbody == null)
			return;

			if(m_directon.x == 0){
				addVecAgle.x += -_rigidbody.velocity.normalized.x * m_directon.y;
			}
			else{
				addVecAgle.y += _rigidbody.velocity.normalized.x * m_directon.x;
			}
	}

	void SetDirection()
	{
		// Same placement-to-direction mapping as in Teleportation but without an angle;
		// m_targetTeleport must already be set.
		int toSide = m_targetTeleport.GetComponent<GridElement>().GetMyPlacement();
		
		switch(toSide)
		{
		case 1:
			m_directon.Set(0, 1);
			break;
		
		case 4:
			m_directon.Set(0, -1);
			break;
		
		case 2:
			m_directon.Set(1, 0);
			break;
		
		case 3:
			m_directon.Set(-1, 0);
			break;
		}
	}
	
	public void Reset(){
		// Cancels pending timers, restores the default delays and lets both sensors see the
		// ragdoll again; both slots must hold teleports.
		m_needUpdateSensor = false;
		m_needJointsUpdate = false;

		m_returnJointsDelay = 0.01f;
		m_returnSensorDelay = 0.1f;

		for(int i = 0; i < m_arrTeleport.Length; i++){
			m_arrTeleport[i].transform.Find("teleportWalls").Find("sensor").gameObject.GetComponent<TeleportSensor>().m_ignoreRagdoll = false;
		}
	}

	void ChangeAnim(GameObject teleport, int animState, bool val)
	{
		// animState 2 selects in and any other value selects out. The bool is set and a reset
		// coroutine started only on a change, so repeated triggers within 0.5 s start no extra
		// coroutines.
		string anim = animState == 2 ? "in" : "out";

		bool currVal = teleport.GetComponent<Teleport>().animator.GetBool(anim);

		if(currVal != val)
		{
			teleport.GetComponent<Teleport>().animator.SetBool(anim, val);
			StartCoroutine(ReturnAnim(teleport));
		}
	}

	IEnumerator ReturnAnim(GameObject teleport)
	{
		// Clears both parameters after half a second, whichever one was set.
		yield return new WaitForSeconds(0.5f);
		teleport.GetComponent<Teleport>().animator.SetBool("in", false);
		teleport.GetComponent<Teleport>().animator.SetBool("out", false);
	}

	public int teleportCount{
		get { return m_teleportCount; }
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
	}

	public static TeleportManager instance
	{
		get
		{
			return m_instance;
		}
	}
}
