/*
 * Gravity beam weapon: a shot switches the ragdoll into a floating state, with no gravity and
 * light drag on every part, shows the beam and animated waves, starts a looping idle sound and
 * deals a small hit to all living parts. Stopping the attack undoes these, restoring normal
 * physics only when the ragdoll is neither in zero-G nor still held by a gravity gun.
 * m_isAttacking guards the physics and beam switch and m_inAttack guards the sound, so repeated
 * shots or stops do not redo them. The beam mesh is measured from the ragdoll main body cached in
 * PlayMode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GravityGun : BaseWeapon
{
    /// <summary>
    /// Index buffer for the two triangles of the beam quad, filled once by CreateTriangles.
    /// </summary>
    int[] m_triangles = new int[6];
    Vector3[] m_vertices = new Vector3[4];
    Animator m_anim;

    bool m_isAttacking;
    SimpleProgressor m_progressor;
    GameObject m_ray;

    Mesh m_mesh;

    GameObject m_ragdollBody = null;

    [SerializeField]
    float m_speed = 1;
    [SerializeField]
    float m_offset = 1;
    public float m_allPartsDamage = 1;

    [Space(10)]
    Animator m_wave;
    List<GameObject> m_arrWaves = new List<GameObject>();
    /// <summary>
    /// Alpha of the first wave sprite as set up in the scene, restored on all four waves when they
    /// are shown.
    /// </summary>
    float m_maxAlpha;

    Vector3 m_direction = new Vector3();

    Transform m_waveHolder;

    IEnumerator m_corStopAttack;
    IEnumerator m_corStartAttack;

    /// <summary>
    /// Tracks whether the idle sound is running, separate from m_isAttacking which tracks the beam
    /// and physics.
    /// </summary>
    bool m_inAttack;
    public GravityGun()
    {

    }

    protected override void Start()
    {
        base.Start();

        m_weaponObj = gameObject.transform.Find("gravity_gun_animation").gameObject;

        m_anim = m_weaponObj.GetComponent<Animator>();

        m_progressor = m_weaponObj.transform.Find("progressor").GetComponent<SimpleProgressor>();
        m_ray = m_weaponObj.transform.Find("ray").gameObject; 
        m_mesh = m_ray.GetComponent<MeshFilter>().mesh;

        m_progressor.SetVals(1, 1);

        CreateTriangles();

        m_targetId = 6;

        m_wave = transform.Find("gravity_gun_animation").Find("gravity_wave_new").Find("gravity_wav_animation").gameObject.GetComponent<Animator>();

        m_arrWaves.Add(m_wave.transform.Find("gravity_wav").gameObject);
        m_arrWaves.Add(m_wave.transform.Find("gravity_wav (1)").gameObject);
        m_arrWaves.Add(m_wave.transform.Find("gravity_wav (2)").gameObject);
        m_arrWaves.Add(m_wave.transform.Find("gravity_wav (3)").gameObject);

        m_maxAlpha = m_arrWaves[0].GetComponent<SpriteRenderer>().color.a;

        m_waveHolder = transform.Find("gravity_gun_animation/gravity_wave_new");

        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
            break;
            case 2:
            m_maxAmmoMultipler = 1.5f;
            m_gridElement.SetMyPlacementMode(253);
            break;
        }
        m_grid.SetZonesVisible(true, false);
    }

    protected override void Update()
    {
        // During building the base per-frame logic is skipped entirely.
        if (Game.state == "build")
            return;
        base.Update();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        UpdateDragRagdoll();
    }

    void UpdateDragRagdoll()
    {
        if (m_isAttacking)
        {
           
        }
    }
    void CreateTriangles()
    {
        // Vertices 0-1-2 and 0-2-3 split the four-corner quad into two triangles sharing the 0-2
        // diagonal.
        m_triangles[0] = 0;
        m_triangles[1] = 1;
        m_triangles[2] = 2;

        m_triangles[3] = 0;
        m_triangles[4] = 2;
        m_triangles[5] = 3;

    }

    void UpdateCreateRay()
    {
        if (!m_isAttacking)
            return;
        m_mesh.Clear();

        m_direction = m_ragdollBody.transform.position - m_weaponObj.transform.position;
        float length = 0;
        length = m_direction.magnitude;

        // The quad is 0.2 units thick and runs along local x from the gun; a target 3 units away
        // gives corners at x 0 and 3, y ±0.1. Only the length of m_direction is used, not its
        // direction.
        m_vertices[0] = new Vector3(0, -0.1f, 0);
        m_vertices[1] = new Vector3(0, 0.1f, 0);
        m_vertices[2] = new Vector3(length, 0.1f, 0);
        m_vertices[3] = new Vector3(length, -0.1f, 0);

        m_mesh.vertices = m_vertices;
        m_mesh.triangles = m_triangles;
    }

    protected override void Attack(RagdollPart _part, float distance)
    {
        base.Attack(_part, distance);

        Vector3 tmpAim = m_lastAim;

        // Aim is rebuilt from its own angle with the LightingSegment helpers before the blood
        // spray is spawned at the hit part.
        float angle = LightingSegment.GetAngle(tmpAim);
        tmpAim= LightingSegment.SetAngle(tmpAim, angle);

        GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(_part, _part.transform.position, tmpAim, 1, true, true);
    }

    protected override void OnShot(RagdollPart _part, float distance)
    {
        base.OnShot(_part, distance);
       
        // State change and ammo bar update come before StartAttack, which does nothing if the beam
        // is already active.
        ChangeState(2);

        m_progressor.SetVals(m_ammo, m_maxAmmo);
        StartAttack();

        ShowWave(true);

        // Idle loop starts only on the first shot of an attack, so later shots don't restart it.
        if (!m_inAttack)
        {
            SetActiveIdleSound(true);
        }
        m_inAttack = true;

        // Each shot also damages all living parts by m_allPartsDamage with zero impulse, credited
        // to this weapon type.
        _part.GetRagdoll().AllAlivePartsTakeDamage(m_allPartsDamage, m_gridElement.GetWeaponType(), new Vector2(), gameObject);
    }

    protected override void StopAttaking()
    {
        base.StopAttaking();

        // In build mode only the base stop logic runs; beam, waves and sound are left to
        // BuildingMode.
        if (Game.state == "build")
            return;

        StopAttack();

        ShowWave(false);

        if (m_inAttack)
        {
            SetActiveIdleSound(false);
        }

        m_inAttack = false;
    }

    public void SetActiveIdleSound(bool value)
    {
        if (value)
        {
            if (_audioSource != null)
            {
                SoundManager.SetIdleSound(_audioSource, WeaponSoundType.GRAVITY_IDLE, 1f, true, 1f);
            }
        }
        else
        {
            if (_audioSource != null && _audioSource.isPlaying)
            {
                _audioSource.Stop();
            }
        }
    }

    void StartAttack()
    {
        if (m_isAttacking == false)
        {
            m_isAttacking = true;

            m_anim.SetTrigger("attack");
            m_ray.SetActive(true);
            // Every tracked part gets zero gravity and light drag so the body floats while held.
            for (int i = 0; i < m_ragdollParts.Count; i++)
            {
                m_ragdollParts[i].rigidbody.drag = 0.3f;
                m_ragdollParts[i].rigidbody.gravityScale = 0;
            }

            if(m_ragdollParts.Count > 0)
            {
                m_ragdollParts[0].GetRagdoll().SetInGravityGun();
            }

            m_wave.SetBool("isWork", true);

            // A pending delayed stop is cancelled so it cannot end this new attack.
            if(m_corStopAttack != null)
            {
                StopCoroutine(m_corStopAttack);
                m_corStopAttack = null;
            }

        }
    }
    void StopAttack()
    {
        if (m_isAttacking == true)
        {
            m_isAttacking = false;

            m_anim.SetTrigger("stopAttack");
            m_ray.SetActive(false);
            if (m_ragdollParts.Count > 0)
            {
                // OutGravityGun runs first so GetInGravityGun reports whether another gravity gun
                // still holds the ragdoll; only if neither that nor zero-G applies are gravity 1
                // and drag 0 restored.
                m_ragdollParts[0].GetRagdoll().OutGravityGun();

                if (!m_ragdollParts[0].GetRagdoll().GetInZeroG() && !m_ragdollParts[0].GetRagdoll().GetInGravityGun())
                {
                    for (int i = 0; i < m_ragdollParts.Count; i++)
                    {
                        m_ragdollParts[i].rigidbody.drag = 0f;
                        m_ragdollParts[i].rigidbody.gravityScale = 1;
                    }
                }
            }

            m_wave.SetBool("isWork", false);

            if (m_corStartAttack != null)
            {
                StopCoroutine(m_corStartAttack);
                m_corStartAttack = null;
            }
        }
    }

    void ShowWave(bool _val)
    {
        Color color = new Color();
        Animator tmpAnim = m_wave.GetComponent<Animator>();
        ParticleSystem tmpPParticle = null;
        tmpAnim.enabled = _val;
        for (int i = 0; i < m_arrWaves.Count; ++i)
        {
            // Only alpha changes; each wave keeps its colour and goes between m_maxAlpha and 0.
            color = m_arrWaves[i].GetComponent<SpriteRenderer>().color;
            if (_val)
            {
                color.a = m_maxAlpha;
            }
            else
            {
                color.a = 0;
            }
            m_arrWaves[i].GetComponent<SpriteRenderer>().color = color;

            for(int j = 0; j < m_arrWaves[i].transform.childCount; j ++)
            {
                tmpPParticle = m_arrWaves[i].transform.GetChild(j).GetComponent<ParticleSystem>();
                if(m_arrWaves[i].transform.GetChild(j).gameObject.name == "top" || m_arrWaves[i].transform.GetChild(j).gameObject.name == "bot")
                {
                    m_arrWaves[i].transform.GetChild(j).gameObject.SetActive(_val);
                }
                if (tmpPParticle != null)
                {
                    // Particle systems are played or stopped only when their state differs, so a
                    // running system is not restarted.
                    if (_val)
                    {
                        if (!tmpPParticle.isPlaying)
                        {
                            m_arrWaves[i].transform.GetChild(j).GetComponent<ParticleSystem>().Play();
                        }
                    }
                    else
                    {
                        if (tmpPParticle.isPlaying)
                        {
                            m_arrWaves[i].transform.GetChild(j).GetComponent<ParticleSystem>().Stop();
                        }
                    }
                }
            }
        }
    }

    public override void BuildingMode()
    {
        base.BuildingMode();
        StopAttack();
        m_progressor.SetVals(1, 1);
        ShowWave(false);
        SetActiveIdleSound(false);

        if (m_corStopAttack != null)
        {
            StopCoroutine(m_corStopAttack);
        }
    }

    public override void PlayMode()
    {
        base.PlayMode();

        m_weaponObj.transform.Find("gravity_wave_new").gameObject.SetActive(true);

        // The ragdoll's main body is looked up by the object name ragdoll once and then reused by
        // the beam code.
        if (m_ragdollBody == null)
        {
            m_ragdollBody = GameObject.Find("ragdoll").GetComponent<Ragdoll>().mainBody.gameObject;
        }

        // Mirrored weapons (x scale exactly -1) get the wave holder flipped on x and turned 180
        // degrees about z; any other scale resets both.
        if(transform.localScale.x == -1)
        {
            m_waveHolder.localScale = new Vector3(-1, 1, 1);
            m_waveHolder.localEulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            m_waveHolder.localScale = new Vector3(1, 1, 1);
            m_waveHolder.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    IEnumerator WaitStopAttack()
    {

        // Zero seconds still waits until a later frame before StopAttack runs.
        yield return new WaitForSeconds(0);
        StopAttack();
    }

    IEnumerator WaitStartAttack()
    {

        yield return new WaitForSeconds(0);
        StartAttack();
    }


    void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
    }
}
