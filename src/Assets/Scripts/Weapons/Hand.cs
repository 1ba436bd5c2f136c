/*
 * Drives a hand weapon that draws one or more animated mesh rays to a ragdoll part, plays
 * particles and a looping sound, and reports achievement progress while attacking. OnShot sets the
 * target part. The attack animation's event calls CreateBullet, which flags every ray to seed
 * waves and schedules the action sound through m_soundDelay. Update raises the shared ray alpha
 * after the first shot and lowers it once attacks stop, and each ray draws with it every frame.
 * PlayMode initialises the rays with the start point and a colour; BuildingMode resets rays, the
 * ammo display, sounds and flags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Hand : BaseWeapon
{
    [SerializeField, HideInInspector]
    private List<Color> m_debugColor = new List<Color> { Color.white, Color.red, Color.green, Color.yellow, Color.magenta, Color.cyan, Color.blue, Color.cyan, Color.gray, Color.black };
    [SerializeField]
    [Space(20)]
    private Animator m_handAnim;
    [SerializeField]
    private GameObject m_handBullet;
    [SerializeField]
    private GameObject m_createButtletParticle;
    [SerializeField]
    [Space(10)]
    [Header("ray")]
    private int m_rayCount = 1;
    [SerializeField]
    [Range(0, 1)]
    private float m_startFadeOffset = 1f;
    [SerializeField]
    [Range(0, 1)]
    private float m_endFadeOffset = 1f;
    [SerializeField]
    private Material m_material;
    private ParticleSystem m_particles;
    private ParticleSystem m_particles_heal;
    private ParticleSystem m_particles2;
    /// <summary>
    /// Shared ray opacity in 0..1, passed to every ray each frame.
    /// </summary>
    private float m_rayAlpha = 0f;
    private Transform m_rayStartPos;
    RagdollPart m_targetPart;
    [SerializeField, HideInInspector]
    private List<HandRay> m_rays = new List<HandRay>();
    /// <summary>
    /// True from the first OnShot of an attack until StopAttaking or BuildingMode; it guards the
    /// one-time animation, particles and achievement increment.
    /// </summary>
    private bool m_isFirstShot = false;
    protected SimpleProgressor m_progressor;

    /// <summary>
    /// Shared by every Hand: it counts hands whose looping action sound is playing and lowers the
    /// volume of each new one.
    /// </summary>
    static int _countIdleSounds = 0;

    private DecalManager m_decalManager = null;
    private float m_originalRotationSpeed = 1f;

    private const float MAX_VOLUME = 0.6f;
    private const float STEP = 0.05f;
    private const float MIN_VOLUME = 0.15f;
    private bool m_isSoundPlaying;
    /// <summary>
    /// Countdown set by PlaySFX; the looping action sound starts on the frame it drops below zero.
    /// </summary>
    private float m_soundDelay;

    protected override void Start()
    {
        base.Start();
        // Each path must exist under this object, because Find returns null for a missing child
        // and the following member access would throw.
        m_weaponObj = transform.Find("art/hand").gameObject;
        m_progressor = transform.Find("art/progressor").GetComponent<SimpleProgressor>();
        m_particles = transform.Find("art/hand/hand1/hand2/hand2_anim/particles").GetComponent<ParticleSystem>();
        m_particles.Stop();
        m_particles_heal = transform.Find("art/hand/hand1/hand2/hand2_anim/particles_heal").GetComponent<ParticleSystem>();
        m_particles_heal.Stop();
        m_particles2 = transform.Find("hit_particles").GetComponent<ParticleSystem>();
        m_particles2.Stop();
        m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        m_rayStartPos = transform.Find("art/hand/hand1/hand2/hand2_anim/rayStartPoint");
        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
        // Saved so PlayMode can restore m_rotationSpeed to this starting value.
        m_originalRotationSpeed = m_rotationSpeed;
    }

    protected override void Update()
    {
        base.Update();
        UpdateRay();
        if (m_isFirstShot)
        {
            // Fades in at 2 per second, so full opacity takes half a second; fading out at 8 per
            // second takes an eighth of a second.
            m_rayAlpha += Time.deltaTime * 2f;
            if (m_rayAlpha > 1f) { m_rayAlpha = 1f; }

            if (m_targetPart != null)
            {
                // Retargets without the prespawn flag, so existing waves carry on while the target
                // moves.
                m_rays.ForEach(x => x.SetTarget(m_targetPart, false));
            }
        }
        else
        {
            m_rayAlpha -= Time.deltaTime * 8f;
            if (m_rayAlpha < 0)
            {
                // Once fully faded, the rays drop their target and waves, so Draw stops rendering
                // them.
                m_rays.ForEach(x => x.Reset());
                m_rayAlpha = 0;
            }
        }

        if (m_targetPart != null)
        {
            // Keeps the hit particles on the target part.
            m_particles2.transform.position = m_targetPart.transform.position;
        }


        if (m_soundDelay > 0)
        {
            m_soundDelay -= Time.deltaTime;
            // Fires only on the frame the delay crosses zero; the value then stays negative, so
            // this does not repeat until PlaySFX sets it again.
            if (m_soundDelay < 0)
            {
                m_isSoundPlaying = true;
                // Volume drops by STEP for each hand already playing and is floored at MIN_VOLUME:
                // with three playing it is 0.6 - 0.15 = 0.45, and from nine on it stays 0.15.
                float volume = MAX_VOLUME - _countIdleSounds * STEP;

                if (volume < MIN_VOLUME)
                    volume = MIN_VOLUME;

                SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.M_HAND_ACTION, volume, true);
                _countIdleSounds++;
            }
        }
    }

    public override void PlayMode()
    {
        m_rotationSpeed = m_originalRotationSpeed;
        base.PlayMode();
        for (var i = 0; i < m_rays.Count; i++)
        {
            // Each ray takes the debug colour at its own index.
            m_rays[i].Init(this, m_rayStartPos.gameObject, m_debugColor[i]);
        }
    }

    public override void BuildingMode()
    {
        // Clearing the delay keeps a pending action sound from starting after leaving play.
        m_soundDelay = 0f;
        base.BuildingMode();
        m_rays.ForEach(x => x.Reset());
        m_progressor.SetVals(m_maxAmmo, m_maxAmmo);
        _audioSource.Stop();
        m_particles.Stop();
        m_particles2.Stop();
        m_particles_heal.Stop();
        m_isSoundPlaying = false;
        m_isFirstShot = false;
    }

    public void PlayParticles()
    {
        m_particles.gameObject.SetActive(true);
        m_particles.Play();
    }
    public void StopParticles()
    {
        m_particles.Stop();
    }

    public void PlayHealParticles()
    {
        m_particles_heal.gameObject.SetActive(true);
        m_particles_heal.Play();
    }

    public void StopHealParticles()
    {
        m_particles_heal.Stop();
    }

    public void PlayAttackAnim()
    {
        m_handAnim.SetTrigger("attack");
    }

    protected override void OnShot(RagdollPart _part, float distance)
    {
        base.OnShot(_part, distance);
        ChangeState(2);
        m_targetPart = _part;
        // Only the first shot of an attack fires the animation, the particles and IncHands(1);
        // StopAttaking balances that increment.
        if (!m_isFirstShot)
        {
            m_handAnim.SetTrigger("attack");
            m_isFirstShot = true;

            m_particles.Play();
            m_particles2.Play();

            Achievement190.IncHands(1);
        }

        m_progressor.SetVals(m_ammo, m_maxAmmo);

        // The blood direction runs from the ray start to the hit part.
        m_decalManager.SpawnAllBlood(_part, _part.transform.position, _part.transform.position - m_rayStartPos.position, Random.Range(0.5f, 0.6f));

        // Progress counts only when ammo is exhausted while this hand is parented to the grid's
        // block.
        if (m_ammo == 0 && m_grid.GetBlock() != null && gameObject.transform.parent == m_grid.GetBlock().transform)
        {
            Achievement207.Progress();
        }
    }
    protected override void StopAttaking()
    {
        base.StopAttaking();
        m_particles.Stop();
        m_particles2.Stop();
        if (m_isFirstShot)
        {
            Achievement190.IncHands(-1);
        }

        if (m_isSoundPlaying)
        {
            m_isSoundPlaying = false;
            // The stop sound starts from 70 percent of the maximum before the per-hand reduction:
            // with two playing, 0.42 - 0.1 = 0.32.
            float volume = MAX_VOLUME * 0.7f - (_countIdleSounds * STEP);

            if (volume < MIN_VOLUME)
                volume = MIN_VOLUME;

            _audioSource.Stop();
            SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.M_HAND_STOP, volume, true);
            // The decrement happens only when this hand's action sound had started, matching the
            // increment in Update.
            _countIdleSounds--;
        }

        m_isFirstShot = false;
    }

    public void CreateBullet()
    {
        // Called from the attack animation event; the flag makes each ray seed waves along its
        // whole length on its next Draw.
        m_rays.ForEach(x => x.SetTarget(m_targetPart, true));
        if (Game.state == "play")
        {
            PlaySFX();
        }
    }
    public void PlaySFX()
    {
        if (Game.state == "fatality")
        {
            _audioSource.Stop();
        }

        // Update starts the looping sound after this delay of STEP seconds.
        m_soundDelay = STEP;
    }

    public void DealDamage(RagdollPart part, Vector2 impulse)
    {
        // Damage goes through the game's ragdoll first, then the impulse is applied to the hit
        // part.
        Ragdoll ragdoll = Game.instance.GetRagdoll();
        ragdoll.DealDamage
            (
                part.GetPartType(),
                GetDamage(),
                GetWeaponType(),
                impulse,
                false,
                null);
        part.SetImpuls(impulse);
    }

    public void InitLastRay()
    {
    }

    private void UpdateRay()
    {
        // Runs before Update changes the alpha, so rays draw with the previous frame's value.
        m_rays.ForEach(x => x.Draw(m_rayAlpha));

    }

    void CreateRay()
    {
        for (int i = 0; i < m_rayCount; i++)
        {
            m_rays.Add(new HandRay(this, m_rayStartPos.gameObject));
        }
    }

    public List<HandRay> rays { get { return m_rays; } }
    public float endFadeOffset { get { return m_endFadeOffset; } }
    public float startFadeOffset { get { return m_startFadeOffset; } }
    public Material rayMaterial { get { return m_material; } }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
                break;
            case 2:
                // Level 2 raises damage to 1.46 times the base; level 1 keeps it.
                m_damage = m_baseDamage * 1.46f;
                m_gridElement.SetMyPlacementMode(253);
                break;
        }
        m_grid.SetZonesVisible(true, false);
    }

    private void OnDestroy()
    {
        // Undoes the wall registration made in Start.
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

    public void PlayStopSFX()
    {
        _audioSource.Stop();
        SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.M_HAND_STOP, 0.7f, true);
    }
}
