/*
 * A hand-held weapon that, when bought on attack, clones its own game object as a live spider that
 * clings to ragdoll parts. The held original stays inactive and keeps following the aim, while
 * each clone destroys itself once its Spider reports being back in base. Init wires the Spider's
 * animation changes to the outline animator and must run before use, either from Start or right
 * after cloning.
 */
using System.Collections.Generic;
using UnityEngine;

public class HM_Spider : HM_BaseRangedWeapon
{
	// Private
	bool m_isActive = false;
	Spider m_spiderSp;
	bool m_inited = false;
	Animator m_outlineAnim;

	// Unity Editor
	[SerializeField]
	GameObject m_spider;

	#region Mono

	protected override void Start()
	{
		Init();
	}

	#endregion

	#region Inner

	protected void Init()
	{
		// The clone calls Init directly and Unity later calls Start on it too; this guard keeps
		// base.Start and the event subscription from running twice.
		if (!m_inited)
		{
			m_inited = true;
			base.Start();

			// The collider stays off until ActivateNow, so the held copy does not collide.
			m_spider.GetComponent<CircleCollider2D>().enabled = false;

			m_spiderSp = m_spider.GetComponent<Spider>();
			m_spiderSp.SetFakeBasePosition(Random.insideUnitCircle.normalized * 20);
			m_spiderSp.DamageMulHand();
			m_spiderSp.OnAnimChangedEvent += OnAnimChangedEvent;

			m_outlineAnim = m_objForOutline.GetComponentInChildren<Animator>();
			m_outlineAnim.SetInteger("state", 1);
		}
	}

	void OnAnimChangedEvent(string name, int val)
	{
		if(val == 2)
			return;

		m_outlineAnim.SetInteger(name, val);
	}

	#endregion

	protected override void Update()
	{
		base.Update();

		// Only the inactive held copy follows the aim, and it skips this while no ragdoll exists.
		if(!m_isActive && m_needUpdatePosAndAim)
		{
			m_ragdoll = Game.instance.GetRagdoll();
			if(m_ragdoll)
				UpdateAimAndPosition();
		}

		if(m_isActive)
			UpdateDel();
	}

	public void UpdateDel()
	{
		if(m_spiderSp.isInBase)
		{
			Destroy(gameObject);
		}
	}

	void UpdatePos()
	{
		Vector3 pos = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition);
		pos.z = m_zPos;
		transform.position = pos;
	}

	protected override void Attack()
	{
		if(!isCanAttack()) return;
		
		if(!m_isActive && IsCanBeBought())
		{
			Buy();
			Activete();
		}
	}

	void Activete()
	{
		// The clone gets the current target, is initialized and activated at once, while this
		// original stays in hand.
		GameObject spider1 = Instantiate(this.gameObject, this.transform.position, this.transform.rotation);
		spider1.name = "spider";
		spider1.GetComponent<HM_Spider>().UpdateAim(m_target, true, false);
		spider1.GetComponent<HM_Spider>().Init();

		spider1.GetComponent<HM_Spider>().ActivateNow();
		
	}

	public void ActivateNow()
	{
		m_spider.GetComponent<Spider>().Init();
		
		m_isActive = true;
		m_spider.GetComponent<CircleCollider2D>().enabled = true;

		List<RagdollPart> parts = new List<RagdollPart>();

		// A box-type target becomes the only candidate; otherwise every ragdoll part is a
		// candidate, in random order.
		if(m_target != null && m_target.IsBoxPartType())
		{
			parts.Add(m_target);
		}
		else
			parts = Game.instance.GetRagdoll().GetPartsOfRagdollRandomOrder();
		
		if(parts.Count == 0)
		{
			// With no parts, the spider falls back to the main body.
			m_spiderSp.AddPart(Game.instance.GetRagdoll().mainBody);
		}
		else
		{
			// A random part is added first and then every part, so that part appears twice: with
			// parts [A, B] and B picked, the order is B, A, B.
			RagdollPart target = parts[Random.Range(0, parts.Count)];
			m_spiderSp.AddPart(target);
		
			foreach(RagdollPart part in parts)
			{
				m_spiderSp.AddPart(part);
			}
		}

		m_needUpdatePosAndAim = false;
		List<SpriteRenderer> sprites = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
		
		sprites.ForEach(x => x.sortingLayerName = "WeaponsDungeonFront");
	}

	public override void CachBalloonPos(GameObject obj = null)
	{
		// Balloon caching and teleporting always act on the spider child; the passed object is
		// ignored.
		base.CachBalloonPos(m_spider);
	}

	public override void TeleportBalloon(Vector3 pos, GameObject obj = null)
	{
		base.TeleportBalloon(pos, m_spider);
	}
}
