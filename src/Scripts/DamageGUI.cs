/*
 * Runs the damage panel: ten DamageStat bars show current/max health per body part, and a dummy
 * figure's eleven part Animators get a damage level from the same ratios. Init caches all child
 * references once and keeps either the pad background or the normal one. During play, Update pulls
 * every part's health from the ragdoll each frame, stores it in m_health and refreshes the bars,
 * the dummy and the damage totals. In other states it only re-applies the stored ratios to the
 * dummy. InitStats lets callers fill the panel once before play updates begin.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageGUI : MonoBehaviour {
	
	private DamageStat m_bodyStats;
	private DamageStat m_headStats;
	private DamageStat m_lHand0Stats;
	private DamageStat m_lHand1Stats;
	private DamageStat m_lLeg0Stats;
	private DamageStat m_lLeg1Stats;
	private DamageStat m_rHand0Stats;
	private DamageStat m_rHand1Stats;
	private DamageStat m_rLeg0Stats;
	private DamageStat m_rLeg1Stats;
	
	/// <summary>
	/// Keyed by dummy Animator: index 0 is current health and index 1 is max health; the arrays
	/// stay {0, 0} until UpdateStats finds a ragdoll.
	/// </summary>
	private Dictionary<Animator, float[]> m_health = new Dictionary<Animator, float[]>();
	
	private UnityEngine.UI.Text m_currDamage;
	private UnityEngine.UI.Text m_recordDamage;
	private UnityEngine.UI.Text m_caption;
	private UnityEngine.UI.Text m_recordText;
	private UnityEngine.UI.Text m_currDamageText;
	
	private Ragdoll m_ragdoll;
	private Game m_game;
	private HealthGUI m_healthGUI;
	
	private Animator m_head;
	private Animator m_chest;
	private Animator m_hand_r_0Anim;
	private Animator m_hand_r_1Anim;
	private Animator m_hand_l_0Anim;
	private Animator m_hand_l_1Anim;
	private Animator m_but;
	private Animator m_leg_l_0Anim;
	private Animator m_leg_l_1Anim;
	private Animator m_leg_r_0Anim;
	private Animator m_leg_r_1Anim;
	
	void Start () {
		Init();
	}
	
	private float temp;
	/// <summary>
	/// Number of damage levels the dummy uses; see SetAnimVal.
	/// </summary>
	private const float STEPS_COUNT = 3.0f;
	
	private bool m_inited = false;
	
	private void Init()
	{
		// Guard so that Start and an earlier UpdateStats call do not both build the panel; without
		// it the 40-unit shift below would repeat.
		if (m_inited) return;
		
		m_inited = true;
		Transform pc = transform.Find("pc_stats");
		
		// Shows the stats view and hides its log counterparts.
		pc.gameObject.SetActive(true);
		transform.Find("log_stats").gameObject.SetActive(false);
		transform.Find("lines_log").gameObject.SetActive(false);
		
		m_bodyStats = pc.Find("body_stats").gameObject.GetComponent<DamageStat>();
		m_headStats = pc.Find("head_stats").gameObject.GetComponent<DamageStat>();
		m_lHand0Stats = pc.Find("l_hand_0_stats").gameObject.GetComponent<DamageStat>();
		m_lHand1Stats = pc.Find("l_hand_1_stats").gameObject.GetComponent<DamageStat>();
		m_lLeg0Stats = pc.Find("l_leg_0_stats").gameObject.GetComponent<DamageStat>();
		m_lLeg1Stats = pc.Find("l_leg_1_stats").gameObject.GetComponent<DamageStat>();
		m_rHand0Stats = pc.Find("r_hand_0_stats").gameObject.GetComponent<DamageStat>();
		m_rHand1Stats = pc.Find("r_hand_1_stats").gameObject.GetComponent<DamageStat>();
		m_rLeg0Stats = pc.Find("r_leg_0_stats").gameObject.GetComponent<DamageStat>();
		m_rLeg1Stats = pc.Find("r_leg_1_stats").gameObject.GetComponent<DamageStat>();
		
		m_game = GameObject.Find("Game").gameObject.GetComponent<Game>();
		
		m_currDamage = transform.Find("damage_val").gameObject.GetComponent<UnityEngine.UI.Text>();
		m_recordDamage = transform.Find("record_val").gameObject.GetComponent<UnityEngine.UI.Text>();
		
		m_healthGUI = GameObject.Find("Canvas").GetComponent<GUIManager>().GetHealthGUI();
		
		Transform dummy = transform.Find("dummy");
	
		dummy.gameObject.SetActive(true);
		transform.Find("dummy_log").gameObject.SetActive(false);
		
		m_head = dummy.Find("head").GetComponent<Animator>();
		m_chest = dummy.Find("chest").GetComponent<Animator>();
		m_hand_r_0Anim = dummy.Find("hand_r_0").GetComponent<Animator>();
		m_hand_r_1Anim = dummy.Find("hand_r_1").GetComponent<Animator>();
		m_hand_l_0Anim = dummy.Find("hand_l_0").GetComponent<Animator>();
		m_hand_l_1Anim = dummy.Find("hand_l_1").GetComponent<Animator>();
		m_but = dummy.Find("but").GetComponent<Animator>();
		m_leg_l_0Anim = dummy.Find("leg_l_0").GetComponent<Animator>();
		m_leg_l_1Anim = dummy.Find("leg_l_1").GetComponent<Animator>();
		m_leg_r_0Anim = dummy.Find("leg_r_0").GetComponent<Animator>();
		m_leg_r_1Anim = dummy.Find("leg_r_1").GetComponent<Animator>();
		
		m_caption = transform.Find("caption").gameObject.GetComponent<UnityEngine.UI.Text>();
		
		m_recordText = transform.Find("record_text").gameObject.GetComponent<UnityEngine.UI.Text>();
		m_currDamageText = transform.Find("damage_text").gameObject.GetComponent<UnityEngine.UI.Text>();
		
		// Dictionary.Add throws on a duplicate key, so the map is cleared first; each dummy part
		// gets a two-slot array that UpdateStats replaces.
		m_health.Clear();
		m_health.Add(m_head, new float[2]);
		m_health.Add(m_chest, new float[2]);
		m_health.Add(m_but, new float[2]);
		m_health.Add(m_hand_r_0Anim, new float[2]);
		m_health.Add(m_hand_r_1Anim, new float[2]);
		m_health.Add(m_hand_l_0Anim, new float[2]);
		m_health.Add(m_hand_l_1Anim, new float[2]);
		m_health.Add(m_leg_l_0Anim, new float[2]);
		m_health.Add(m_leg_l_1Anim, new float[2]);
		m_health.Add(m_leg_r_0Anim, new float[2]);
		m_health.Add(m_leg_r_1Anim, new float[2]);
		
		Localization.Instance.OnChangeLang += UpdateText;
		
		transform.Find("bg").gameObject.SetActive(true);
		// Moves the panel down 40 units, only once, because Init runs only once.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 40.0f, transform.localPosition.z);
		
		// One background survives: pad_bg when GUIManager.IS_IPAD is set, bg otherwise.
		if (!GUIManager.IS_IPAD)
		{
			Destroy(transform.Find("pad_bg").gameObject);
		}
		else
		{
			Destroy(transform.Find("bg").gameObject);
			transform.Find("pad_bg").gameObject.SetActive(true);
		}
		
		UpdateText();
	}
	
	public void OnDestroy()
	{
		Localization.Instance.OnChangeLang -= UpdateText;
	}
	
	private void UpdateText()
	{
		// The captions come from Localization and are refreshed through OnChangeLang.
		m_caption.text = Localization.GetText("damage_stat_caption", Language.NULL);
		
		m_recordText.text = Localization.GetText("damage_record", Language.NULL);
		m_currDamageText.text = Localization.GetText("damage_curent", Language.NULL);
	}
	
	// Update is called once per frame
	void Update () {
		// While the game state is "play", health is pulled from the ragdoll every frame; otherwise
		// the dummy is redrawn from the last stored values.
		if (Game.state == "play")
		{
			UpdateStats();
		}
		else
		{
			UpdateAnime();
		}
	}
	
	private bool m_statsInited = false;
	
	public void InitStats()
	{
		// Only fills the panel when no UpdateStats call has happened yet.
		if (!m_statsInited)
		{
			UpdateStats();
		}
	}
	
	public void UpdateStats()
	{
		m_statsInited = true;
		// Init may not have run if this is called before Start; if it has run, it returns at once.
		Init();
		
		// Fetched again on each call; when there is no ragdoll, the bars, the dummy and the
		// current damage keep their last values.
		m_ragdoll = m_game.GetRagdoll();
		
		if (m_ragdoll)
		{
			m_health[m_head] = new float[]{m_ragdoll.GetCurrHeadHealth(), m_ragdoll.GetHeadMaxHealth()};
			m_health[m_chest] = new float[]{m_ragdoll.GetCurrBodyHealth(), m_ragdoll.GetBodyMaxHealth()};
			// Chest and but both show the body health.
			m_health[m_but] = new float[]{m_ragdoll.GetCurrBodyHealth(), m_ragdoll.GetBodyMaxHealth()};
			m_health[m_hand_r_0Anim] = new float[]{m_ragdoll.GetCurrLHand0Health(), m_ragdoll.GetLHand0MaxHealth()};
			m_health[m_hand_r_1Anim] = new float[]{m_ragdoll.GetCurrLHand1Health(), m_ragdoll.GetLHand1MaxHealth()};
			m_health[m_hand_l_0Anim] = new float[]{m_ragdoll.GetCurrRHand0Health(), m_ragdoll.GetRHand0MaxHealth()};
			m_health[m_hand_l_1Anim] = new float[]{m_ragdoll.GetCurrRHand1Health(), m_ragdoll.GetRHand1MaxHealth()};
			m_health[m_leg_l_0Anim] = new float[]{m_ragdoll.GetCurrLLeg0Health(), m_ragdoll.GetLLeg0MaxHealth()};
			m_health[m_leg_l_1Anim] = new float[]{m_ragdoll.GetCurrLLeg1Health(), m_ragdoll.GetLLeg1MaxHealth()};
			m_health[m_leg_r_0Anim] = new float[]{m_ragdoll.GetCurrRLeg0Health(), m_ragdoll.GetRLeg0MaxHealth()};
			m_health[m_leg_r_1Anim] = new float[]{m_ragdoll.GetCurrRLeg1Health(), m_ragdoll.GetRLeg1MaxHealth()};
			
			
			
			
			
			m_rLeg0Stats.SetValues(m_ragdoll.GetCurrRLeg0Health(), m_ragdoll.GetRLeg0MaxHealth());
			m_rLeg1Stats.SetValues(m_ragdoll.GetCurrRLeg1Health(), m_ragdoll.GetRLeg1MaxHealth());
			m_lLeg0Stats.SetValues(m_ragdoll.GetCurrLLeg0Health(), m_ragdoll.GetLLeg0MaxHealth());
			m_lLeg1Stats.SetValues(m_ragdoll.GetCurrLLeg1Health(), m_ragdoll.GetLLeg1MaxHealth());
			
			m_headStats.SetValues(m_ragdoll.GetCurrHeadHealth(), m_ragdoll.GetHeadMaxHealth());
			m_bodyStats.SetValues(m_ragdoll.GetCurrBodyHealth(), m_ragdoll.GetBodyMaxHealth());
			
			m_lHand0Stats.SetValues(m_ragdoll.GetCurrRHand0Health(), m_ragdoll.GetRHand0MaxHealth());
			m_lHand1Stats.SetValues(m_ragdoll.GetCurrRHand1Health(), m_ragdoll.GetRHand1MaxHealth());
			
			m_rHand0Stats.SetValues(m_ragdoll.GetCurrLHand0Health(), m_ragdoll.GetLHand0MaxHealth());
			m_rHand1Stats.SetValues(m_ragdoll.GetCurrLHand1Health(), m_ragdoll.GetLHand1MaxHealth());
			
			UpdateAnime();
			
			// Current total damage, truncated to an integer.
			m_currDamage.text = string.Empty + (int)m_ragdoll.GetTotalDamage();
		}
		
		float recordDamage = 0.0f;
		
		// The record is read from HealthGUI even without a ragdoll.
		recordDamage = m_healthGUI.GetRecordDamage();

		m_recordDamage.text = string.Empty + (int)recordDamage;
	}
	
	private void UpdateAnime()
	{
		// Each part's ratio is its current health over its max health.
		SetAnimVal(m_hand_r_0Anim, m_health[m_hand_r_0Anim][0] / m_health[m_hand_r_0Anim][1]);
		SetAnimVal(m_hand_r_1Anim, m_health[m_hand_r_1Anim][0] / m_health[m_hand_r_1Anim][1]);
		SetAnimVal(m_hand_l_0Anim, m_health[m_hand_l_0Anim][0] / m_health[m_hand_l_0Anim][1]);
		SetAnimVal(m_hand_l_1Anim, m_health[m_hand_l_1Anim][0] / m_health[m_hand_l_1Anim][1]);
		
		SetAnimVal(m_head, m_health[m_head][0] / m_health[m_head][1]);
		SetAnimVal(m_chest, m_health[m_chest][0] / m_health[m_chest][1]);
		SetAnimVal(m_but, m_health[m_but][0] / m_health[m_but][1]);
		
		SetAnimVal(m_leg_l_0Anim, m_health[m_leg_l_0Anim][0] / m_health[m_leg_l_0Anim][1]);
		SetAnimVal(m_leg_l_1Anim, m_health[m_leg_l_1Anim][0] / m_health[m_leg_l_1Anim][1]);
		SetAnimVal(m_leg_r_0Anim, m_health[m_leg_r_0Anim][0] / m_health[m_leg_r_0Anim][1]);
		SetAnimVal(m_leg_r_1Anim, m_health[m_leg_r_1Anim][0] / m_health[m_leg_r_1Anim][1]);
	}
	
	/// <summary>
	/// Maps a health ratio to an integer level, floor(3 * (1 - ratio)). Examples: 1.0 gives 0, 0.7
	/// gives floor(0.9) = 0, 0.5 gives 1, 0.2 gives floor(2.4) = 2, 0 gives 3, and -0.5 gives 4.
	/// </summary>
	private void SetAnimVal(Animator anim, float val)
	{
		float damage = STEPS_COUNT * (1.0f - val);
		int val2 = Mathf.FloorToInt(damage);
		anim.SetInteger("dmg_lvl", val2);
	}
	
	public void Reset()
	{
	}
}
