/*
 * Weapon that launches goblins. Attack only fires the "attack" animation and spends one ammo. The
 * goblin itself is spawned by CreateGoblin when GoblinCannonAnim forwards an animation event. Each
 * frame the reload animation is triggered once the remaining delay fits the reload clip. The
 * goblin art is kept upright and the two cogs turn with the barrel.
 */
using UnityEngine;

public class GoblinCannon : BaseWeapon
{
    [SerializeField]    [Space(20)]
    private GameObject      m_goblinPref;
    [SerializeField]
    private GameObject      m_backCog;
    [SerializeField]
    private GameObject      m_frontCog;

    /// <summary>
    /// Barrel z angle from the previous frame, used to turn the cogs by how far the barrel moved.
    /// </summary>
    private float           m_prevAngle;
    private Animator        m_animator;
	private GameObject		m_goblinArt;
    private float           m_reloadAnimLength;
    private CircleProgressor m_progressor;
    /// <summary>
    /// False from a shot until the reload trigger has fired, so "reload" is sent at most once per
    /// shot.
    /// </summary>
    private bool            m_reloadedGoblin = true;

    private Goblin          m_goblin;
    private AudioSource     m_audioSource;

    public Goblin goblin { get { return m_goblin; } }

    protected override void Start()
    {
        base.Start();

        m_weaponObj = transform.Find("art/m_cannon_hold").gameObject;
        m_animator = m_weaponObj.transform.Find("m_cannon_anim").GetComponent<Animator>();
		m_goblinArt = m_weaponObj.transform.Find("m_cannon_anim/goblin").gameObject;
        m_progressor = transform.Find("art/circle_progressor").GetComponent<CircleProgressor>();
        m_progressor.SetVals(1, 1);

        // The layer values must be set before ResetProgressorLayer reads them below.
        m_progressorLayer = "WeaponsDungeonBack";
        m_progressorOrderInLayer = 21;

        // Needs m_animator, so it must run after the lookup above.
        FindReloadLength();
        ResetProgressorLayer();

        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
    }

    protected override void Update()
    {
        base.Update();

        UpdateReload();
        UpdateGoblinInCannon();
        UpdateCog();
    }

    private void UpdateCog()
    {
        // eulerAngles wrap at 360, but the doubled jump still lands on the right angle. For
        // example, 359 to 1 gives 358, and 716 is the same turn as 2 * -2 = -4 degrees.
        float deltaAngle = m_prevAngle - m_weaponObj.transform.eulerAngles.z;
        m_prevAngle = m_weaponObj.transform.eulerAngles.z;
        m_frontCog.transform.Rotate(new Vector3(0f, 0f, deltaAngle * 2f));
        m_backCog.transform.Rotate(new Vector3(0f, 0f, deltaAngle * 2f));
    }

    public void CreateGoblin()
    {
        m_goblin = GameObject.Instantiate(m_goblinPref).GetComponent<Goblin>();
        m_goblin.GetComponent<Goblin>().SetCannon(this);

		// Spawns half a unit out along the barrel's local x axis.
		m_goblin.transform.position = m_weaponObj.transform.TransformPoint(new Vector3(0.5f, 0f, 0f));
		
		Vector3 localScale = Vector3.one;
		// Mirrors the goblin when the barrel points left.
		localScale.x = m_weaponObj.transform.right.x > 0f ? 1 : -1;
		m_goblin.transform.localScale = localScale;

		Vector3 angle = m_weaponObj.transform.eulerAngles;
		if(localScale.x > 0)
		{
			// Tilts the goblin 60 degrees from the barrel. For example, barrel 30 facing right
			// gives goblin z -30, and barrel 150 facing left gives 390, the same as 30, before the
			// mirror flips it.
			angle.z -= 60f;
			angle.z *= localScale.x;
		}
		else
		{
			angle.z += 180f;
			angle.z += 60f;
		}
		m_goblin.transform.eulerAngles = angle;        

        // Launch force points along the barrel at 200 * 1.66 = 332.
        m_goblin.SetForce(m_weaponObj.transform.right * 200f * 1.66f);

        SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.GOBLIN_CANNON, 1f, true, true);
    }

    protected override void Attack(RagdollPart _part, float distance)
    {
        m_animator.SetTrigger("attack");
        // State 2 is the value UpdateReload checks as the attack state.
        ChangeState(2);

        // Arms UpdateReload for this shot.
        m_reloadedGoblin = false;

        m_ammo--;
        m_progressor.SetVals(m_ammo, m_maxAmmo);
    }

    public override void PlayMode()
    {
        base.PlayMode();
        
        ChangeState(3);
    }

    public override void BuildingMode()
    {
        base.BuildingMode();
        // Clears queued triggers so a pending attack or reload cannot play after returning to
        // building mode. The ready pose and a full progressor are then restored.
        m_animator.ResetTrigger("attack");
        m_animator.ResetTrigger("reload");

        m_animator.Play("m_cannon_ready");
        m_progressor.SetVals(1, 1);

        m_frontCog.transform.eulerAngles = Vector3.zero;
        m_backCog.transform.eulerAngles = Vector3.zero;
    }

    protected override void HideWeapon()
    {
        ChangeState(6);
    }

	private void UpdateGoblinInCannon()
	{
		// Angles in (90, 270) mean the barrel points left, so the art is flipped on y to stay
		// upright. The scale is only written when its sign is wrong.
		if(m_weaponObj.transform.eulerAngles.z > 90 && m_weaponObj.transform.eulerAngles.z < 270)
		{
			if(m_goblinArt.transform.localScale.y > 0)
			{
				m_goblinArt.transform.localScale = new Vector3(1, -1, 1);
			}
		}
		else
		{
			if(m_goblinArt.transform.localScale.y < 0)
			{
				m_goblinArt.transform.localScale = new Vector3(1, 1, 1);
			}
		}
	}

    private void UpdateReload()
    {
        // For example, with m_attackDelay 2 and a 0.5 s clip, the reload fires once m_delay is 1.5
        // or more. It is skipped when no ammo is left.
        if( m_ammo > 0 && 
            m_state == 2 /* ATTACK STATE */ && 
            (m_reloadedGoblin == false) && 
            ((m_attackDelay - m_delay) <= m_reloadAnimLength) )
        {
            m_reloadedGoblin = true;
            m_animator.SetTrigger("reload");
        }
    }

    private void FindReloadLength()
    {
        AnimationClip[] clips = m_animator.runtimeAnimatorController.animationClips;
        for(int i = 0; i < clips.Length; i++)
        {
            // If several clips share the name, the last one wins. If none match, the length stays
            // 0.
            if(clips[i].name == "m_cannon_load")
            {
                m_reloadAnimLength = clips[i].length;
            }
        }
    }

    public override void SetProgressorLayer(string _layerName)
    {
        // Looks the progressor up again so this call does not depend on Start having run.
        m_progressor = transform.Find("art/circle_progressor").GetComponent<CircleProgressor>();
        m_progressor.SetLayer(_layerName, m_progressorOrderInLayer);
    }

    public override void ResetProgressorLayer()
    {
        // While the weapon is held by the mouse, the current layer is kept.
        if(m_isInMouse == true)
            return;

        m_progressor = transform.Find("art/circle_progressor").GetComponent<CircleProgressor>();
        m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;

        switch(m_lvl)
        {
            case 1:
                break;
            case 2:
                // Only level 2 changes the ammo multiplier, and other levels leave it as it is.
                m_maxAmmoMultipler = 1.5f;
                break;
            default:
                break;
        }
    }
}
