/*
 * Adapts a Monstro component as a buyable weapon in hand mode. The object in the hand acts as a
 * template: each paid Attack spawns a clone through HM_WeaponCreater, initialises it and switches
 * it to play mode with RealAttack. The template stays inactive and can spawn again. Animation
 * changes reported by Monstro are forwarded to the outlined object's animator, and the balloon
 * helpers act on balloons attached to the Bugs child.
 */
using System.Collections.Generic;
using UnityEngine;

public class HM_Monstro : HM_BaseRangedWeapon
{
    // PRIVATE
    private Monstro m_monstro;
    bool m_inited;
    bool m_activated;
	
	protected override void Start()
	{
        Init();
    }

    protected void Init()
    {
        // The guard lets both Start and the spawning Attack call Init without running it twice on
        // the clone.
        if(m_inited)
            return;

        m_inited = true;

        // Outside hand mode only this component is removed; the Monstro stays in place.
        if(!GameMode.IsHandMode())
        {
            Destroy(this);
            return;
        }
            

        base.Start();

        m_monstro = GetComponent<Monstro>();

        m_monstro.InitForHandMode();
        // Hand mode gives five shots and copies this weapon's damage into Monstro.
        m_monstro.m_maxAmmo = 5;
        m_monstro.m_ammo = 5;
        m_monstro.m_damage = m_damage;

        GetComponent<GridElement>().SetWeaponType((int)ItemType.items_bloody_monster);

        m_monstro.OnAnimChangedEvent += OnAnimChangedEvent;

        m_aimObj = transform.Find("Bugs").gameObject;
    }

    private void OnAnimChangedEvent(string type, string name, bool val)
    {
        var anim = m_objForOutline.GetComponentInChildren<Animator>();

        // Any type other than "bool" is treated as a trigger, and val is ignored.
        if (type == "bool")
        {
            anim.SetBool(name, val);
        }
        else
        {
            anim.SetTrigger(name);
        }
    }

    void OnDestroy()
    {
    }

    protected override void Update()
	{
        base.Update();
        // Rotation is forced to zero every frame, so the weapon never tilts.
        transform.eulerAngles = new Vector3(0, 0, 0);

	}

    protected override void Attack()
    {
        if(!isCanAttack())
            return;

        // m_activated is only set on clones by RealAttack, so the template keeps spawning.
        // isCanAttack is checked before the price, so a blocked attack costs nothing.
        if(!m_activated && IsCanBeBought())
        {
            Buy();

            GameObject cloneWeapons = HM_WeaponCreater.instance.
                CreateWeapon(HM_WeaponType.MONSTRO, true);
            
            cloneWeapons.transform.position = transform.position;
            cloneWeapons.transform.rotation = transform.rotation;
            cloneWeapons.name = gameObject.name;

            Monstro cloneMonstro = cloneWeapons.GetComponent<Monstro>();

            // Init must run before RealAttack, because RealAttack uses m_monstro, which Init
            // assigns.
            cloneWeapons.GetComponent<HM_Monstro>().Init();
            cloneWeapons.GetComponent<HM_Monstro>().RealAttack();

            cloneMonstro.ResetAttacOffset();

            UISounds.PlayPlaceWeapon();

            transform.Find("Bugs/bug").GetComponent<Animator>().SetTrigger("need_drop_scale");
        }
    }

    protected void RealAttack()
    {
        m_activated = true;
        m_needUpdatePosAndAim = false;

        m_monstro.PlayMode();

        // Moves every sprite in the clone to the Weapons1Back sorting layer.
        List<SpriteRenderer> renderers = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
        renderers.ForEach(x => {
            x.sortingLayerName = "Weapons1Back";
        });
    }

    public void SetOnBaloon()
    {
        // Halves the current velocity of the Bugs body.
        transform.Find("Bugs").GetComponent<Rigidbody2D>().velocity *= 0.5f;
    }

    public virtual void CacheBalloonPos()
    {
        List<HM_Balloon> balloons = Game.instance.GetBalloonsOnObj(transform.Find("Bugs").gameObject);

        balloons.ForEach(x =>
                        {
                            x.CachePosition();
                        });
    }

    public void TeleportBalloon(Vector3 pos)
    {
        List<HM_Balloon> balloons = Game.instance.GetBalloonsOnObj(transform.Find("Bugs").gameObject);

        balloons.ForEach(x =>
        {
            x.TeleportationoOnObject(pos);
        });
    }
}
