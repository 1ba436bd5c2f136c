/*
 * Runs a spider that sits on its web, picks living ragdoll parts fed to it by the web sensor,
 * turns toward and runs to one, then attacks it. It moves on to another part once the current one
 * is fully webbed, and it returns to its base point and turns upright to idle when none is left.
 * FixedUpdate does all steering each physics step, with target choice handled by AddPart,
 * SelectNewPart and TrySelectNewPart. Attack is called from the animation through SpiderAnim.
 * BuildingMode resets all state, and SetOnBaloon suspends everything while its counter is
 * positive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Spider : MonoBehaviour
{
    /// <summary>
    /// Listeners get each animator change made here as the parameter name ("state") and its value,
    /// so they can mirror the spider's animation.
    /// </summary>
    public delegate void OnAnimChanged(string name, int val);

	public event OnAnimChanged OnAnimChangedEvent;


    /// <summary>
    /// Values written to the animator's "state" integer.
    /// </summary>
    public const int IDLE = 0;
    public const int RUN = 1;
    public const int ATTACK = 2;

    public float m_moveSpeed = 1f;
    public float m_rotationSpeed = 100f;
    public float m_damage = 8f;
    /// <summary>
    /// Multiplies m_damage in Attack; PlayMode sets it to 1 on web level 1 and to 2 otherwise, and
    /// DamageMulHand sets it to 0.8.
    /// </summary>
    private float m_damageMul = 1f;

    /// <summary>
    /// SelectNewPart clears both flags. The return branch of FixedUpdate sets m_inBase on arrival,
    /// then m_inBaseRotation once the spider is upright again.
    /// </summary>
    private bool m_inBase = true;
    private bool m_inBaseRotation = true;

    private Vector2 m_localTargetPos;

    /// <summary>
    /// m_partsInWeb holds candidate targets and m_webedParts holds fully webbed parts that
    /// SelectNewPart skips; only BuildingMode clears the second list.
    /// </summary>
    List<RagdollPart> m_partsInWeb = new List<RagdollPart>();
    List<RagdollPart> m_webedParts = new List<RagdollPart>();
    RagdollPart m_targetPart;

    private Transform m_basePosition;
    /// <summary>
    /// Return point used when m_basePosition is null.
    /// </summary>
    private Vector3 m_fakeBasePosition;

    private bool m_onRagdoll = false;
    private bool m_targetReached = false;

    private Animator m_anim;

    /// <summary>
    /// Once a target has been reached the active timer runs, and after MAX_ACTIVE_TIME seconds the
    /// spider fades out.
    /// </summary>
    bool m_targetWasReached = false;
    float m_currActiveTime = 0;
    float MAX_ACTIVE_TIME = 7;
    float m_alpha = 1;

    /// <summary>
    /// World velocity added at the end of FixedUpdate; it stays zero while the spider is still
    /// turning.
    /// </summary>
    Vector3 m_speed = new Vector2();

	Transform m_webTransform;

	/// <summary>
	/// While true, touching a part may reparent the spider onto it so it rides along; it is cleared
	/// on arrival so the spider stays on its target.
	/// </summary>
	bool m_canChangeParent = true;

	DecalManager m_decalManager;

	SpiderWeb m_spiderWeb;

	AudioSource m_runAudioSource;

	/// <summary>
	/// Number of active balloon holds; FixedUpdate does nothing while this is above zero.
	/// </summary>
	int m_onBaloon = 0;
	Rigidbody2D m_rigidBody;

    private void Start()
    {
		Init();
    }


	private bool m_inited = false;
	/// <summary>
	/// A second call returns at once. It needs a parent with a SpiderWeb component and a
	/// "baseSpiderPosition" child, plus a scene object named "DecalManager".
	/// </summary>
	public void Init()
	{
		if (m_inited)
		{
			return;
		}

		m_inited = true;

		m_webTransform = this.transform.parent;

		m_basePosition = this.transform.parent.transform.Find("baseSpiderPosition");
		m_anim = this.transform.Find("m_spider_animation").GetComponent<Animator>();
		m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
		m_spiderWeb = transform.parent.GetComponent<SpiderWeb>();
		m_runAudioSource = transform.Find("runAudioSource").GetComponent<AudioSource>();
		m_rigidBody = GetComponent<Rigidbody2D>();

		if (GameMode.IsHandMode())
		{
			HM_Box_eye.AddTarget(transform);
		}
	}


	void OnDestroy()
	{
		if (GameMode.IsHandMode())
		{
			HM_Box_eye.RemoveTarget(transform);
			Achievement244.Dec(this);
		}
	}

	void FixedUpdate()
	{
		// While held by a balloon there is no fading, targeting or movement.
		if(m_onBaloon > 0)
		{
			return;
		}

        if (m_targetWasReached)
        {
            m_currActiveTime += Time.fixedDeltaTime;

            // Alpha drops by the step time each step, so the fade lasts about one second; with a
            // 0.02 s step that is about 50 steps before the object is disabled.
            if(m_currActiveTime > MAX_ACTIVE_TIME)
            {
                m_alpha -= Time.fixedDeltaTime;
                HandyFunctions.SetAlphaRecursevly(gameObject, m_alpha);

                if(m_alpha < 0)
                {
                    Achievement165.IncSpider(-1);
                    gameObject.SetActive(false);
					if (GameMode.IsHandMode())
					{
						GameObject.Destroy(gameObject);
					}
				}

                
            }
        }







        // A dead target is logged if it was fully webbed, then replaced.
        if (m_targetPart != null && m_targetPart.isDead)
        {
            TrySelectNewPart();
        }


        if (m_targetPart != null)
		{
			if (m_targetReached == false)
			{
				var res = m_targetPart.transform.position - transform.position;

				float dist = res.magnitude;

				res = res.normalized * m_moveSpeed;

				// The local up axis is the facing. The spider turns m_rotationSpeed degrees per
				// second toward the target and moves only within 5 degrees of it. For example, 100
				// at 0.02 s turns 2 degrees per step.
				Vector3 currDir = transform.TransformVector(new Vector3(0f, 1f, 0f));

				float rotDif = HandyFunctions.AngleBetweenVector(currDir, res);

                float signDif = Mathf.Sign(rotDif) * m_rotationSpeed * Time.fixedDeltaTime;

                if (Mathf.Abs(rotDif) < 5)
                {
                    m_speed = res;    
                }
                else
                {
                    m_speed = new Vector2(0f, 0f);
                }

				transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + signDif);

				// Within 0.05 units counts as arrival; locking the parent keeps the spider on the
				// part, and the active timer starts.
				if (dist < 0.05f)
				{
					m_targetReached = true;

					m_speed = new Vector2(0f, 0f);

					m_canChangeParent = false;

					m_targetWasReached = true;
				}
			}

            // Each step at the target keeps the part marked inWeb and the ATTACK state; the damage
            // itself comes from Attack.
            if (m_targetReached)
			{
				m_targetPart.inWeb = true;

				m_runAudioSource.Stop();

				m_anim.SetInteger("state", ATTACK);
				if (OnAnimChangedEvent != null)
					OnAnimChangedEvent.Invoke("state", ATTACK);

				// The spider leaves only when this part is fully webbed and some other candidate
				// is not.
				if (m_targetPart.inFullWeb && AnyPartsNotInWeb())
				{
					TrySelectNewPart();
				}
			}
		}
		else
		{
			if (GameMode.IsHandMode())
			{
				Achievement244.Dec(this);
			}


			// Heads home with the same turn-then-move steering as the chase.
			if (m_inBase == false)
			{
				Vector3 baseTransPos = m_fakeBasePosition;

				if (m_basePosition != null)
				{
					baseTransPos = m_basePosition.transform.position;
				}


				var res = baseTransPos - transform.position;

				float dist = res.magnitude;

				res = res.normalized * m_moveSpeed;

				Vector3 currDir = transform.TransformVector(new Vector3(0f, 1f, 0f));

				float rotDif = HandyFunctions.AngleBetweenVector(currDir, res);

				float signDif = Mathf.Sign(rotDif) * m_rotationSpeed * Time.deltaTime;

                if (Mathf.Abs(rotDif) < 5)
                {
                    m_speed = res;
                }
                else
                {
                    m_speed = new Vector2(0f, 0f);
                }

				transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + signDif);

				if (dist < 0.05f)
				{
					m_speed = new Vector2(0f, 0f);
					m_inBase = true;
				}
			}




			// At base, it turns toward world up. Once the remaining angle is under one step (1.6
			// degrees at 100 deg/s and 0.016 s), it snaps exactly upright and goes to IDLE.
			if (m_inBase && m_inBaseRotation == false)
			{
				Vector3 currDir = transform.TransformVector(new Vector3(0f, 1f, 0f));

				float rotDif = HandyFunctions.AngleBetweenVector(currDir, new Vector2(0f ,1f));

				float signDif = Mathf.Sign(rotDif) * m_rotationSpeed * Time.deltaTime;

				if (Mathf.Abs(rotDif) < m_rotationSpeed * Time.deltaTime)
				{
					signDif = rotDif;
					m_inBaseRotation = true;

					m_runAudioSource.Stop();

					m_anim.SetInteger("state", IDLE);
					if (OnAnimChangedEvent != null)
						OnAnimChangedEvent.Invoke("state", IDLE);
				}

				transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + signDif);
			}

		}
    
    
        // Uses Unity's object-to-bool test, so this runs only when the spider has a parent.
        if(transform.parent != false)
        {
            RagdollPart ragdollPart = transform.parent.GetComponent<RagdollPart>();
            if (ragdollPart != null && ragdollPart.GetRagdoll().inScale == true && ragdollPart.GetRagdoll().targetScale > 1)
            {
                Achievement139.Progress(this);
            }
        }
       


        // Movement is applied after every branch, including the zero speed set while turning.
        transform.position += m_speed * Time.deltaTime;
    }

    /// <summary>
    /// Duplicates are ignored. SelectNewPart acts only when there is no current target, so later
    /// additions just queue up.
    /// </summary>
    public void AddPart(RagdollPart part)
    {
        if(m_partsInWeb.Contains(part) == false)
        {
            m_partsInWeb.Add(part);

            SelectNewPart();
        }
    }

    /// <summary>
    /// Clearing the target sends FixedUpdate into its return-to-base branch unless a new part is
    /// chosen.
    /// </summary>
    public void RemovePart(RagdollPart part)
    {
        m_partsInWeb.Remove(part);
        if (m_targetPart == part)
        {
            m_targetPart = null;
        }
    }

    /// <summary>
    /// With no candidate left, the spider goes back under the web, runs, and jumps the timer to
    /// MAX_ACTIVE_TIME so the fade starts at once if a target had been reached.
    /// </summary>
    private void TrySelectNewPart()
    {



        if (Game.instance.GetRagdoll() == null)
        {
            return;
        }

        if(m_targetPart != null && m_targetPart.inFullWeb)
        {
            m_webedParts.Add(m_targetPart);
        }

        m_targetReached = false;
        m_targetPart = null;

		m_canChangeParent = true;

        bool ok = SelectNewPart();

        if (ok == false)
        {
            transform.parent = m_webTransform;

            m_canChangeParent = false;



            m_anim.SetInteger("state", RUN);

            if (OnAnimChangedEvent != null)
                OnAnimChangedEvent.Invoke("state", RUN);

            SoundManager.PlaySoundWeapon(m_runAudioSource, WeaponSoundType.SPIDER_RUN, 1f, oneShot: false);

            m_currActiveTime = MAX_ACTIVE_TIME;
        }
    }

    /// <summary>
    /// Takes the first part in insertion order that is alive and not fully webbed. It returns false
    /// when a target already exists or nothing qualifies.
    /// </summary>
    public bool SelectNewPart()
    {
        if(m_targetPart == null && m_partsInWeb.Count > 0)
        {
            foreach (RagdollPart newPart in m_partsInWeb)
            {
                if (m_webedParts.Contains(newPart) == false && newPart.isDead == false)
                {

                    m_targetPart = newPart;

                    // In hand mode, heading for a box part while parented and not under an
                    // HM_Spider detaches the spider to the scene root.
                    if (GameMode.IsHandMode() && m_targetPart.IsBoxPartType() && transform.parent != null && GetComponentInParent<HM_Spider>() == null)
                    {
                        GameObject fff = new GameObject();
                        transform.SetParent(fff.transform);
                        transform.parent = null;
                        Achievement244.Dec(this);
                        GameObject.Destroy(fff);
                    }


                    m_localTargetPos = m_targetPart.GetRandomPosOnPart();                    

                    m_inBase = false;
                    m_inBaseRotation = false;

                    m_anim.SetInteger("state", RUN);
                    if (OnAnimChangedEvent != null)
                        OnAnimChangedEvent.Invoke("state", RUN);

                    SoundManager.PlaySoundWeapon(m_runAudioSource, WeaponSoundType.SPIDER_RUN, 1f, oneShot: false);

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true if any candidate is not fully webbed; the loop always visits every part.
    /// </summary>
    bool AnyPartsNotInWeb()
    {
        bool ret = false;

        foreach (RagdollPart newPart in m_partsInWeb)
        {
            if (newPart.inFullWeb == false)
            {
                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// The parent is restored before the local position is set, so the base offset is relative to
    /// the web. Needs m_basePosition to be non-null.
    /// </summary>
    public void BuildingMode()
    {

        m_targetPart = null;

        transform.parent = m_webTransform;


        transform.localPosition = m_basePosition.localPosition;
        transform.localScale = new Vector3(1f, 1f, 1f);
        transform.eulerAngles = new Vector3();

        m_speed = new Vector2(0f, 0f);

        m_partsInWeb.Clear();
        m_webedParts.Clear();


        m_onRagdoll = false;
        m_targetWasReached = false;
        m_targetReached = false;


        m_alpha = 1f;
        m_currActiveTime = 0;
        HandyFunctions.SetAlphaRecursevly(gameObject, m_alpha);
        gameObject.SetActive(true);

        m_inBase = true;
        m_inBaseRotation = true;
        m_canChangeParent = true;


        m_targetWasReached = false;

        m_anim.SetInteger("state", IDLE);
        if (OnAnimChangedEvent != null)
            OnAnimChangedEvent.Invoke("state", IDLE);

        m_runAudioSource.Stop();
    }

    public void PlayMode()
    {
        if(m_spiderWeb.m_lvl == 1)
        {
            m_damageMul = 1f;
        }
        else
        {
            m_damageMul = 2f;
        }
    }

    public void DamageMulHand()
    {
        m_damageMul = 0.8f;
    }

	public bool isInBase
	{
		get {
			return m_inBase;
		}
	}

    /// <summary>
    /// The reparent rules are: stay put if already on the target; stay if the target is a box part
    /// and the touched part is not; otherwise ride the touched part. The first non-box contact adds
    /// all living non-box parts as candidates and removes the rigidbody.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player" && _collider.gameObject.GetComponent<RagdollPart>().isDead == false)
        {
            RagdollPart colPart = _collider.gameObject.GetComponent<RagdollPart>();

            if (m_canChangeParent)
            {
                if (m_targetPart != null && transform.parent == m_targetPart.transform)
                {
                }
                else if(m_targetPart != null && colPart.IsBoxPartType() == false && m_targetPart.IsBoxPartType() == true)
                {

                }
                else
                {
                    transform.parent = _collider.gameObject.transform;
                }
            }

            if (GameMode.IsHandMode() && colPart.IsBoxPartType() == false)
            {
                Achievement244.Inc(this);
            }

            if (m_onRagdoll == false && colPart.IsBoxPartType() == false)
            {
                m_onRagdoll = true;

                if (GameMode.IsHandMode())
                {
                    if (Achievement264.HaveSpider(this.gameObject))
                    {
                        Achievement265.Spider();
                    }
                    Achievement264.RemoveSpider(gameObject, false);
                }

                Achievement165.IncSpider(1);

                Ragdoll ragdoll = Game.instance.GetRagdoll();



                foreach (RagdollPart newPart in ragdoll.allPart)
                {
                    if(m_partsInWeb.Contains(newPart) == false && newPart.isDead == false && newPart.IsBoxPartType() == false)
                    {
                        m_partsInWeb.Add(newPart);
                    }
                }

                if (m_rigidBody != null)
                {
                    // Zeroes the balloon count and makes the body kinematic without retargeting,
                    // before the body is removed.
                    SetOnBaloon(false, true);
                    GameObject.Destroy(m_rigidBody);
                }

            }
            else if(colPart.IsBoxPartType())
			{
				// Touching a box part cuts the candidates down to the current target.
				m_partsInWeb.Clear ();

				//добавить в список атакованых кусков ящика, на случай если он разбился, а spider нет
				if (m_targetPart != null)
					m_partsInWeb.Add (m_targetPart);
			} 
        }
    }


    private void OnTriggerExit2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player" && GameMode.IsHandMode())
        {         
            RagdollPart colPart = _collider.gameObject.GetComponent<RagdollPart>();

            if (colPart.IsBoxPartType() == false)
            {
                Achievement244.Dec(this);
            }
        }
    }

    /// <summary>
    /// Damage is pushed along the facing scaled by 60, which is also the direction of the blood
    /// spray.
    /// </summary>
    public void Attack()
    {
        if(m_targetPart != null)
        {
            var vec = transform.TransformVector(new Vector3(0f, 1f, 0f));

            vec *= 60;

            if (m_targetPart.GetRagdoll() != null)
            {
                m_targetPart.GetRagdoll().DealDamage(m_targetPart.GetPartType(), m_damage * m_damageMul, (int)RagdollPart.DamageTypeBase.SPIDER, vec, false, gameObject);


				GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(m_targetPart, transform.position, vec, 0.7f, true, true);
            }



			SoundManager.PlaySpiderBite ();
        }
    }

    public void SetFakeBasePosition(Vector3 pos)
    {
        m_fakeBasePosition = pos;
    }

	/// <summary>
	/// Each true adds a hold and makes the body dynamic. Each false removes one, and forceFull
	/// zeroes the count. At zero the body goes kinematic with no velocity and targeting resumes
	/// unless forced. For example, two holds with one released leave the count at 1, so the spider
	/// stays suspended.
	/// </summary>
	public void SetOnBaloon(bool flag, bool forceFull = false)
	{
		if (flag)
		{
            m_onBaloon++;

            m_rigidBody.bodyType = RigidbodyType2D.Dynamic;

            m_anim.SetInteger("state", IDLE);
            if (OnAnimChangedEvent != null)
                OnAnimChangedEvent.Invoke("state", IDLE);

            m_runAudioSource.Stop();
        }
        else
        {
			m_onBaloon--;

			if (forceFull)
            {
                m_onBaloon = 0;
            }

			if (m_onBaloon == 0)
			{
				m_rigidBody.bodyType = RigidbodyType2D.Kinematic;
				m_rigidBody.velocity = new Vector2();

                if(forceFull == false)
				    TrySelectNewPart();
            }
        }
    }
}
