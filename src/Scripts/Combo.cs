/*
 * Shows a combo popup that totals the damage dealt to the ragdoll and counts bolts. UpdateDamage
 * sums hits into a rolling 0.5-second opening window, which Update empties each time it expires.
 * Once the window's sum passes MIN_DAMAGE, the window closes and later hits add to m_dmg.
 * LateUpdate rebuilds the tier text only when the damage total or the bolt count has changed,
 * writes it to the labels and moves the popup to the ragdoll's screen position. Each rebuild sets
 * a short m_life; when it runs out, Update waits 2.5 seconds and then calls Reset, which reopens
 * the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combo : MonoBehaviour {
	
	private static Combo m_instance = null;

	private const int MIN_DAMAGE = 400;
	
	private const float INIT_DAMAGE_TIME_MAX = 0.5f;
	
	public AudioClip m_combo1;
	public AudioClip m_combo2;
	public AudioClip m_combo3;
	public AudioClip m_combo4;
	public AudioClip m_combo5;

	/// <summary>
	/// Upper-cased localized tier words, refilled by UpdateText on each language change.
	/// </summary>
	private string m_srcText1 = string.Empty;
	private string m_srcText2 = string.Empty;
	private string m_srcText3 = string.Empty;
	private string m_srcText4 = string.Empty;
	private string m_srcText5 = string.Empty;
	private string m_srcBolt = string.Empty;
	
	private const int MIN_BOLT_COUNT = 5;
	
	private float m_life;
	
	private float m_waitTime;
	private bool m_visible = false;
	private bool m_inWait = false;
	private Animator m_anim;
	private float m_dmg;
	private float m_totalDamage;
	/// <summary>
	/// Damage summed inside the current opening window; it is cleared when the window times out and
	/// on Reset.
	/// </summary>
	private float m_currInitDamage = 0.0f;
	private int m_boltCount = 0;
	
	private float m_initDamage;
	
	/// <summary>
	/// Seconds left in the opening window; Update counts it down from 0.5 while m_inInitDamage
	/// holds.
	/// </summary>
	private float m_initDamageTime = INIT_DAMAGE_TIME_MAX;
	
	private Camera m_cam;
	private UnityEngine.UI.Text m_text;
	private UnityEngine.UI.Text m_boltText;
	private Ragdoll m_ragdoll;
	
	private enum DamageType
	{
		NONE,
		FIRE,
		FROST,
		LIGHTNING,
		BOLT,
		ACID
	}
	
	/// <summary>
	/// Holds a damage value and an ordered list of texts; GetText throws
	/// ArgumentOutOfRangeException for an index that was never added.
	/// </summary>
	private class DamageTextInfo
	{
		private int m_damage;
		private List<string> m_texts = new List<string>();
		
		public void AddText(string text)
		{
			m_texts.Add(text);
		}
		
		public string GetText(int index)
		{
			return m_texts[index];
		}
		
		public int damage
		{
			get
			{
				return m_damage;
			}
			
			set
			{
				m_damage = value;	
			}
		}
	}
	
	
	
	/// <summary>
	/// Maps each damage type to the weapon type ids it covers; GetDamageType scans it.
	/// </summary>
	private Dictionary<DamageType, List<int>> m_damageTypeDict = new Dictionary<DamageType, List<int>>();
	
	/// <summary>
	/// True until the window's sum passes MIN_DAMAGE; while it is true, hits go to m_currInitDamage
	/// and the window keeps timing out.
	/// </summary>
	private bool m_inInitDamage = true;
	
	private bool m_combo1Sound = false;
	private bool m_combo2Sound = false;
	private bool m_combo3Sound = false;
	private bool m_combo4Sound = false;
	private bool m_combo5Sound = false;
	
	public static Combo instance
	{
		get
		{
			return m_instance;
		}
	}
	
	// Use this for initialization
	void Start () {
		m_instance = this;
		InitDamageType();
		m_visible = false;
		m_text = transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
		m_boltText = transform.Find("boltText").GetComponent<UnityEngine.UI.Text>();
		m_anim = GetComponent<Animator>();
		
		// Paired with the removal in OnDestroy, so a destroyed popup is not called on a language
		// change.
		Localization.Instance.OnChangeLang += UpdateText;
		
		m_cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		// May still be null this early; UpdateDamage looks the ragdoll up again until it is found.
		m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
		
		m_audioSource = GetComponent<AudioSource>();
		
		UpdateText();
	}
	
	public void OnDestroy()
	{
		Localization.Instance.OnChangeLang -= UpdateText;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_visible)
		{
			// Counts down the display time set by UpdateComboText; once it drops below zero, the
			// 2.5-second wait starts, and m_inWait makes sure it starts only once.
			m_life -= Time.deltaTime;
			if (m_life < 0.0f)
			{
				if (!m_inWait)
				{
					m_inWait = true;
					m_waitTime = 2.5f;
				}
			}
			
			if (m_inWait)
			{
				m_waitTime -= Time.deltaTime;
				if (m_waitTime < 0.0f)
				{
					Reset();
				}
			}
		}
		
		if (m_inInitDamage)
		{
			m_initDamageTime -= Time.deltaTime;
			
			// Example: 300 damage at 0.1 s and 150 at 0.3 s make 450, which is over 400, so the
			// combo starts; if the second hit came after this reset, the window would hold only
			// 150.
			if (m_initDamageTime < 0.0f)
			{
				m_initDamageTime = INIT_DAMAGE_TIME_MAX;
				m_currInitDamage = 0.0f;
			}
		}
		
	}
	
	public void AddBolt()
	{
		m_boltCount++;
	}
	
	public void Reset()
	{
		m_inWait = false;
		m_visible = false;
		m_dmg = 0.0f;
		m_currInitDamage = 0.0f;
		m_initDamageTime = INIT_DAMAGE_TIME_MAX;
		m_totalDamage = 0;
		m_anim.SetBool("visible", false);
		m_inInitDamage = true;
		m_combo1Sound = false;
		m_combo2Sound = false;
		m_combo3Sound = false;
		m_combo4Sound = false;
		m_combo5Sound = false;
		m_boltCount = 0;
	}
	
	private void InitDamageType()
	{
	}
	
	private DamageType GetDamageType(int weaponType)
	{
		// Returns the first key whose list holds the id, or NONE when no list does.
		foreach(DamageType key in m_damageTypeDict.Keys)
		{
			if (m_damageTypeDict[key].Contains(weaponType))
			{
				return key;
			}
		}
		
		return DamageType.NONE;
	}
	
	private void UpdateText()
	{
		m_srcText1 = Localization.GetText("combo_1", Localization.currentLanguage).ToUpper();
        m_srcText2 = Localization.GetText("combo_2", Localization.currentLanguage).ToUpper();
        m_srcText3 = Localization.GetText("combo_3", Localization.currentLanguage).ToUpper();
        m_srcText4 = Localization.GetText("combo_4", Localization.currentLanguage).ToUpper();
        m_srcText5 = Localization.GetText("combo_5", Localization.currentLanguage).ToUpper();
        
        m_srcBolt = Localization.GetText("combo_bolt", Localization.currentLanguage).ToUpper();
	}
	
	public void UpdateDamage(float dmg, int damageType)
	{
		if (m_inInitDamage)
		{
			m_currInitDamage += dmg;
        
			DamageType m_damageType = GetDamageType(damageType);
		}
		
		// While the popup winds down, no new damage counts, so the shown total stays fixed until
		// Reset.
		if (m_inWait)
		{
			return;
		}
		
		if (m_ragdoll == null)
		{
			m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
		}
		
		// Five or more bolts show the popup even before any damage threshold is reached.
		if (m_ragdoll && m_boltCount >= MIN_BOLT_COUNT && !m_visible)
		{
			m_anim.SetBool("visible", true);
        	m_visible = true;
		}
		
		// The hit that pushes the window past 400 also goes into m_dmg, so the total is m_dmg plus
		// the window sum, truncated to a whole number.
		if (m_ragdoll && m_currInitDamage > MIN_DAMAGE)
		{
			m_inInitDamage = false;
			m_dmg += dmg;
			m_totalDamage = (int)(m_dmg + m_currInitDamage);
			
			if (!m_visible)
        	{
	        	m_anim.SetBool("visible", true);
	        	m_visible = true;
        	}
		}
	}
	
	private float _totalDamageInText = -1;
	private float _totalBoltsInText = -1;
	
	private AudioSource m_audioSource;
	
	private void UpdateComboText()
	{
		// Skips the rebuild when neither total changed; m_comboText then stays empty, so
		// LateUpdate leaves the labels and the position as they are.
		if (_totalDamageInText == m_totalDamage && _totalBoltsInText == m_boltCount) return;
		_totalDamageInText = m_totalDamage;
		
		DamageType m_damageType = DamageType.NONE;
        // Tiers are set by the total over multiples of 400: over 3200 is tier 5, over 2400 tier 4,
        // over 1600 tier 3, over 800 tier 2 and over 400 tier 1, and higher tiers get a shorter
        // m_life. Example: 1000 gives tier 2 and 0.15 s.
        if (m_totalDamage > 8 * MIN_DAMAGE)
        {
			m_comboText = m_totalDamage + " " + m_srcText5 + "!";
			m_life = 0.1f;
        }
        else
        if (m_totalDamage > 6 * MIN_DAMAGE)
        {
			m_comboText = m_totalDamage + " " + m_srcText4 + "!";
			m_life = 0.1f;
        }
        else
        if (m_totalDamage > 4 * MIN_DAMAGE)
        {
			m_comboText = m_totalDamage + " " + m_srcText3 + "!";
			m_life = 0.1f;
        }
        else
        if (m_totalDamage > MIN_DAMAGE * 2)
        {
			m_comboText = m_totalDamage + " " + m_srcText2 + "!";
            m_life = 0.15f;
        }
        else
        if (m_totalDamage > MIN_DAMAGE)
        {
			m_comboText = m_totalDamage + " " + m_srcText1 + "!";
            m_life = 0.3f;
        }
        
        _totalBoltsInText = m_boltCount;
        // The bolt label only gets text from five bolts upward.
        if (m_boltCount >= MIN_BOLT_COUNT)
		{
			m_boltTextStr = m_boltCount + " " + m_srcBolt + "!";
		}
	}
	
	private string m_comboText = string.Empty;
	private string m_boltTextStr = string.Empty;
	
	void LateUpdate()
	{
		UpdateComboText();
		
		// Nothing is shown without a ragdoll, or when no new text was built this frame.
		if (m_ragdoll == null || ((m_comboText == string.Empty) && (m_boltTextStr == string.Empty)))
		{
			return;
		}
		

		m_text.text = m_comboText;
		// Cleared after use, so the next frame only writes when UpdateComboText produced a fresh
		// string.
		m_comboText = string.Empty;
		
		m_boltText.text = m_boltTextStr;
		m_boltTextStr = string.Empty;
		
		Vector3 pos = m_cam.WorldToScreenPoint(m_ragdoll.GetPos());
		
		// Shifts the screen point by (960, 540) to use it as the popup's local position; for
		// example, screen (1000, 600) becomes (40, 60).
		pos.x -= 960.0f;
		pos.y -= 540.0f;
		
		// Keeps the text inside the right edge: with width 300 and x 800, the sum 1100 exceeds
		// 960, so x becomes 960 - 300 - 50 = 610.
		if (pos.x + m_text.preferredWidth > 960.0f)
		{
			pos.x = 960.0f - m_text.preferredWidth - 50.0f;
		}
		
		pos.z = 0.0f;
		
		transform.localPosition = pos;
	}
}
