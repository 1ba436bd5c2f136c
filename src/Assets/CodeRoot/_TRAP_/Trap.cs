/*
 * A trap that grabs a ragdoll part. When TrapSensor reports a part, StartAttack, in aim state with
 * ammo, deals damage, pins the part with a FixedJoint2D, hides the sensor and sprays blood. Update
 * then counts the hold: after m_holdTime seconds the joint is removed, and m_timeToShowSensor
 * seconds later the sensor returns so the trap can fire again. BuildingMode clears the hold and
 * the joint.
 */
using UnityEngine;

public class Trap : BaseWeapon
{
	[SerializeField, Space(20)] private float					m_holdTime = 1f;
	/// <summary>
	/// Delay after release before UpdateShowSensor turns the sensor back on.
	/// </summary>
	private float												m_timeToShowSensor = 0.3f;
	
	private GameObject											m_sensor;
	private Animator											m_animator;
    private FixedJoint2D                                        m_joint;

	private bool												m_isHolding;
	private float												m_currentHoldTime;
	private float												m_currentTimeToShowSensor;
	private CircleProgressor									m_progressor;

    // Use this for initialization
    protected override void Start()
	{
        base.Start();

        m_sensor = transform.Find("sensor").gameObject;

        m_animator = transform.Find("art/m_trap_anim").GetComponent<Animator>();

		m_progressor = transform.Find("progressor").GetComponent<CircleProgressor>();
		m_progressor.SetLayer("Weapons1Back", 1);
	}
	
	// Update is called once per frame
	protected override void Update()
	{
        base.Update();
        UpdateHold();
		UpdateShowSensor();
    }

	public void StartAttack(RagdollPart part)
	{
		// A part arriving during a hold is ignored, and firing also needs the S_AIM state that
		// PlayMode sets.
		if (!m_isHolding && m_ammo > 0)
		{
            if (m_state != S_AIM)
            {
                return;
            }

            Attack(part, 0f);
            ChangeState(S_SHOT_ANIM);
			m_isHolding = true;
			m_sensor.SetActive(false);
			m_animator.SetTrigger("attack");

            // With no connected body, a FixedJoint2D anchors the part to a fixed point in the
            // world.
            m_joint = part.gameObject.AddComponent<FixedJoint2D>();

			m_progressor.SetVals(m_ammo, m_maxAmmo);

			SpawnBlood(part);
			SpawnBlood(part);
		}
	}

	public override void PlayMode()
	{
		base.PlayMode();
        ChangeState(S_AIM);
	}

	public override void BuildingMode()
	{
		base.BuildingMode();
		m_currentTimeToShowSensor = 0f;
		m_currentHoldTime = 0f;
		m_isHolding = false;
        Destroy(m_joint);
        m_joint = null;
		m_animator.Play("m_trap_idle");
		m_sensor.SetActive(true);
	}

	void SpawnBlood(RagdollPart part) {
		DecalManager.instance.SpawnAllBlood(null, part.GetPosition(), new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
	}

	void UpdateHold()
    {
		if (m_isHolding) {
			m_currentHoldTime += Time.deltaTime;

			if (m_currentHoldTime >= m_holdTime) {
				m_currentTimeToShowSensor = 0f;
				m_currentHoldTime = 0f;
				m_isHolding = false;
                Destroy(m_joint);
                m_joint = null;
                // The idle trigger fires only while ammo remains.
                if (m_ammo > 0)
                    m_animator.SetTrigger("idle");
			}
		}
    }

	void UpdateShowSensor()
	{
		if(!m_isHolding && !m_sensor.activeSelf)
		{
			m_currentTimeToShowSensor += Time.deltaTime;
			if(m_currentTimeToShowSensor >= m_timeToShowSensor)
			{
				m_currentTimeToShowSensor = 0f;
				m_sensor.SetActive(true);
			}
		}
	}
}
