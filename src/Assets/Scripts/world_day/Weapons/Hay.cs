/*
 * Implements a hay-bale trap that damages ragdoll parts resting in it, scaled by how fast each
 * part moves. HaySensor registers parts through AddPart and RemovePart, and FixedUpdate counts
 * down the attack delay and calls DealDamage while any part is registered. Each damaging tick
 * raises a blood level that swaps in darker skin sprites, and once ammo runs out the hay plays its
 * hidden state. PlayMode must run before DealDamage, because it fills the per-slot blood sprite
 * lists that DealDamage indexes. BuildingMode undoes all play-time state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hay : BaseWeapon
{

    [SerializeField]
    private AudioClip m_flameSFX;

    private DecalManager m_decalManager;

    [SerializeField]
    private List<SpriteRenderer> m_bloods = new List<SpriteRenderer>();
    [SerializeField]
    private List<SpriteRenderer> m_bloodsBase = new List<SpriteRenderer>();
    [SerializeField]
    private List<SpriteRenderer> m_bloodsSpikes = new List<SpriteRenderer>();

    private Animator m_anim;
    private ParticleSystem m_particles;

    private bool m_hiden;

    private GameObject m_hideParticles;
    private Animator m_headAnim;
    private List<RagdollPart> m_parts = new List<RagdollPart>();

    private bool m_canPlayHitAnim = true;

    private float m_atkDelay;

    private float m_bloodLvl;

    private List<List<Sprite>> m_bloodsSprite = new List<List<Sprite>>();
    private List<Sprite> m_bloodsBaseSprite = new List<Sprite>();

    protected override void Start()
    {
        base.Start();

        m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

        m_anim = transform.Find("hay_anim").GetComponent<Animator>();
        m_particles = transform.Find("particles").GetComponent<ParticleSystem>();
        m_hideParticles = transform.Find("hide_particles").gameObject;
        m_headAnim = transform.Find("head/head_animation").GetComponent<Animator>();

        m_hideParticles.SetActive(false);

        m_particles.Stop();

        HideBlood();
    }


    protected override void Update()
    {
        base.Update();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Counts down every physics step. Once it goes negative it stays negative until DealDamage
        // resets it, which happens only while ammo remains.
        m_atkDelay -= Time.fixedDeltaTime;

        if (m_parts.Count > 0 && m_atkDelay < 0)
        {
            DealDamage();
        }
    }

    public void AddPart(RagdollPart part)
    {
        if (!m_parts.Contains(part))
        {
            m_parts.Add(part);
        }

        // The hit animation, sound and particles fire only once. They fire again after HayAnim's
        // animation event sets canPlayHitAnim back to true.
        if (m_canPlayHitAnim)
        {
            m_canPlayHitAnim = false;
            m_anim.SetTrigger("hit");
            SoundManager.PlayHaySound(_audioSource, 0.9f);
            m_particles.Play();
        }
    }

    public void RemovePart(RagdollPart part)
    {
        m_parts.Remove(part);
    }

    public void DealDamage()
    {
        // m_damage is temporarily replaced by each part's speed-scaled value and restored after
        // the loop, so the configured damage is never lost.
        float regularDamage = m_damage;
        float summaryDamage = 0;
        bool partWasInBloodStream = false;

        foreach (RagdollPart part in m_parts)
        {            
            m_damage = regularDamage;

            Rigidbody2D body = part.GetComponent<Rigidbody2D>();

            float magnitute = body.velocity.magnitude;

            if (magnitute > 10)
            {
                magnitute = 10;
            }

            // Speed is capped at 10 before scaling. With base damage 20, a part moving at 5 deals
            // 20*5/10 = 10, and a part at 15 is capped and deals 20.
            m_damage = m_damage * magnitute / 10;

            // Parts that are nearly still (scaled damage 0.1 or less) and any tick with no ammo
            // cause no hit or decal, but they still count toward the blood level below.
            if (m_damage > 0.1f && m_ammo > 0)
            {
                Attack(part);
                summaryDamage += m_damage;
                float angle = UnityEngine.Random.Range(0, Mathf.PI * 2);
                Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
                m_decalManager.SpawnAllBlood(part, part.transform.position, direction, 2);
            }
            partWasInBloodStream = true;
        }

        if (partWasInBloodStream)
        {
            // Each tick adds 0.4, capped at 3, and the sprite index is the truncated level. One
            // tick gives index 0, three ticks give 1.2 and index 1, and eight or more ticks give
            // index 3.
            m_bloodLvl += 0.4f;
            if (m_bloodLvl > 3)
            {
                m_bloodLvl = 3;
            }

            for (int i = 0; i < m_bloods.Count; i++)
            {
                // Skips a slot whose sprite list is too short for the current level, so that slot
                // keeps its last sprite.
                if (m_bloodLvl < m_bloodsSprite[i].Count)
                {
                    if (!m_bloods[i].gameObject.activeSelf)
                    {
                        m_bloods[i].gameObject.SetActive(true);
                    }
                    m_bloods[i].sprite = m_bloodsSprite[i][(int)m_bloodLvl];
                }
            }
        }

        m_damage = regularDamage;

        // With ammo left the delay restarts. Otherwise the hidden animation and particles are
        // switched on once, guarded by m_hiden.
        if (m_ammo > 0)
        {
            m_atkDelay = m_attackDelay;
        }
        else
        {
            if (!m_hiden)
            {
                m_hiden = true;
                m_hideParticles.SetActive(true);
                m_anim.SetBool("hiden", m_hiden);
            }
        }
    }

    protected override void Attack(RagdollPart _part, float distance = 0)
    {
        Shot(_part, distance, true);
    }

    public bool canPlayHitAnim
    {
        get { return m_canPlayHitAnim; }
        set
        {
            m_canPlayHitAnim = value;
        }
    }

    /// <summary>
    /// Returns the trap to its pre-play state: unhidden, head closed, fatality stream off, no
    /// registered parts, blood cleared and the looping flame sound stopped.
    /// </summary>
    public override void BuildingMode()
    {
        base.BuildingMode();

        m_hiden = false;
        m_hideParticles.SetActive(false);
        m_anim.SetBool("hiden", m_hiden);
        m_headAnim.SetBool("open", false);
        transform.Find("head/main_particle_stream").gameObject.SetActive(false);
        m_parts.Clear();
        m_bloodLvl = 0;
        m_canPlayHitAnim = true;

        HideBlood();

        _audioSource.loop = false;
        _audioSource.Stop();
        _audioSource.volume = 1;
    }

    private void HideBlood()
    {
        for (int i = 0; i < m_bloods.Count; i++)
        {
            m_bloods[i].gameObject.SetActive(false);
        }
    }

    public void EnableFatalityParticles()
    {
        transform.Find("head/main_particle_stream").gameObject.SetActive(true);

        Transform light = transform.Find("head/main_particle_stream/light_bottom");
        // Only the light's z is changed; x and y keep their current world values.
        light.position = new Vector3(light.position.x, light.position.y, -4.28f);

        // The stake-hide sound is started first, then the audio source is switched to the looping
        // flame clip at reduced volume.
        SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.STAKE_HIDE, 1f, true, true);
        _audioSource.loop = true;
        _audioSource.clip = m_flameSFX;
        _audioSource.volume = 0.7f;
        _audioSource.Play();
    }

    public void FatalityMode()
    {
        m_headAnim.SetBool("open", true);
        m_hideParticles.SetActive(true);
        m_anim.SetBool("hiden", true);
        SetLayerRecursively(gameObject, "fatality");
    }

    /// <summary>
    /// Loads one blood sprite list per m_bloods slot from the current skin. The base renderers get
    /// matching base sprites, and every spike uses the last base sprite.
    /// </summary>
    public override void PlayMode()
    {
        base.PlayMode();

        m_atkDelay = m_attackDelay;

        m_bloodsSprite.Clear();

        for (int i = 0; i < m_bloods.Count; i++)
        {
            m_bloodsSprite.Add(SkinManager.instance.skin.GetDungeonHaySprites(i));
        }

        m_bloodsBaseSprite = SkinManager.instance.skin.GetDungeonHayBaseSprites();

        for (int i = 0; i < m_bloodsBase.Count; i++)
        {
            m_bloodsBase[i].sprite = m_bloodsBaseSprite[i];
        }

        for (int i = 0; i < m_bloodsSpikes.Count; i++)
        {
            m_bloodsSpikes[i].sprite = m_bloodsBaseSprite[m_bloodsBaseSprite.Count - 1];
        }
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;

        // Level 2 doubles the base damage. Level 1 and any other value leave m_damage as it is.
        switch (m_lvl)
        {
            case 1:
            {
                break;
            }
            case 2:
            {
                    m_damage = m_baseDamage * 2;
                    break;
            }
        }
    }
}
