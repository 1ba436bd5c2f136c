/*
 * A spike trap that pins player parts and damages them on a timer. The sensor calls StartAttack
 * for each part that enters, which freezes the part in place; the first part also raises the
 * spikes and schedules StopAttack after 3 seconds. Update runs UpdateAttacking every m_attackDelay
 * seconds to attack each pinned part and refresh the ammo bar and blood overlay. EndAttack frees a
 * part, and when none remain StopAttack is restarted with no delay. StopAttack frees everything,
 * lowers the spikes and starts a 1 second cooldown in which the sensor is off; state 6 halts the
 * per-frame work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spikes : BaseWeapon
{
    private float m_firstAttackDelay = 0.5f;
    /// <summary>
    /// This is the cooldown, in seconds, after the spikes retract and before the sensor is switched
    /// back on.
    /// </summary>
    private float m_spikeShowDelay = 1f;
    
    private GameObject m_spikes;
    private Animator m_animator;
    /// <summary>
    /// Holds the rigidbodies that are currently pinned. StopAttack and the out-of-ammo path empty
    /// it, and EndAttack removes single entries when asked to.
    /// </summary>
    private List<Rigidbody2D> m_arrBodyOnSpikes = new List<Rigidbody2D>();
    private bool m_updateAfterAttack;
    private bool m_attacking;
    private float m_spikeAttackingDelay;
    private float m_currentAttackDelay;
    private DecalManager m_decalManager;
    /// <summary>
    /// Counts StartAttack calls minus EndAttack calls. When it reaches zero in EndAttack, the 3
    /// second StopAttack wait is cut short.
    /// </summary>
    private int m_countBodyInSpikes;
    private bool m_showed;
    private IEnumerator m_coroutineStopAttack;
    private SimpleProgressor m_progressor;
    private float m_ach99Checker;
    /// <summary>
    /// This timer is static, so it is shared by every Spikes instance and decremented in each one's
    /// Update. It limits how often the attack sound plays.
    /// </summary>
    private static float _soundAttackTimeout = 0.1f;
    private List<Sprite> m_bloodList;
    /// <summary>
    /// Placement is cached in PlayMode and read by UpdateStopingBodyOnWalls.
    /// </summary>
    private int m_placement = -1;
    [Space(10f)]
    public WeaponDirection m_direction;
    private List<RagdollPart> m_listLifePart = new List<RagdollPart>();
    private float m_stopingOffset = 0.05f;
    private float m_currentStoppingTime;
    /// <summary>
    /// Holds the name of the blood layer shown last, so SetBlood can skip repeated activations.
    /// </summary>
    private string m_bloodState = string.Empty;
    protected override void Start()
    {
        base.Start();

        m_needFollowRagdollParts = false;
        m_weaponObj = gameObject;
        m_spikes = transform.Find("ship_1 (1)").Find("ship").Find("spikes").gameObject;
        m_spikes.SetActive(false);

        m_animator = transform.Find("ship_1 (1)").Find("ship").gameObject.GetComponent<Animator>();
        // Balanced by a guarded decrement in OnDestroy.
        MaskManager.needMask++;

        m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        m_progressor = transform.Find("progressor").GetComponent<SimpleProgressor>();

        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

    public override void InitLevel(int lvl)
    {
        this.m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
                break;
            case 2:
                m_gridElement.SetMyPlacementMode(13);
                break;
        }
        m_grid.SetZonesVisible(true, false);
    }

    protected override void Update()
    {
        base.Update();
        Spikes._soundAttackTimeout -= Time.deltaTime;

        if (m_state == 6)
        {
            return;
        }

        this.UpdateAfterAttack();
        this.m_spikeAttackingDelay += Time.deltaTime;
        // This is the attack tick. With m_attackDelay at 0.2 and 60 fps it fires about every 13th
        // frame, since the counter has to exceed the delay.
        if (this.m_spikeAttackingDelay > m_attackDelay)
        {
            this.m_spikeAttackingDelay = 0f;
            this.UpdateAttacking();
        }

        this.UpdateCheckRagdollHoldingWeapon();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (m_state == 6)
        {
            return;
        }

        this.UpdateStopingBodyOnWalls();
    }

    private void UpdateCheckRagdollHoldingWeapon()
    {
        if (m_showed)
        {
            if (this.m_gridElement.GetMyPlacement() == 2 || this.m_gridElement.GetMyPlacement() == 3)
            {
                // While parts are pinned on placement 2 or 3, a rocket or death ray state resets
                // their constraints to rotation only, which releases the Y freeze.
                if (m_ragdoll.isOnRocket || m_ragdoll.isInDeathRay)
                {
                    m_arrBodyOnSpikes.ForEach(delegate (Rigidbody2D x)
                    {
                        x.constraints = RigidbodyConstraints2D.FreezeRotation;
                    });
                }
            }
        }
    }

    protected override void Attack(RagdollPart _part, float distance)
    {
        // Damage goes through Shot. In a fatality every pinned part is released but left in the
        // list, and the blood overlay is not updated.
        Shot(_part, distance, true);

        if (m_ragdoll.inFatality)
        {
            for (int i = 0; i < m_arrBodyOnSpikes.Count; i++)
            {
                EndAttack(m_arrBodyOnSpikes[i].gameObject, false);
            }

            return;
        }

        SetBlood();
    }

    public void StartAttack(GameObject _body)
    {
        if (m_state == 6)
        {
            return;
        }

        // Parts that touch during the cooldown after the spikes retract are ignored.
        if (m_updateAfterAttack)
        {
            return;
        }

        this.StartAttackOffset(0f, _body);
    }

    private void StartAttackOffset(float _time, GameObject _body)
    {
        Rigidbody2D component = _body.gameObject.GetComponent<Rigidbody2D>();

        // Pinning freezes rotation, sets heavy drag and turns off gravity. On placement 2 or 3,
        // drag rises to 700 and Y is frozen too. EndAttack puts back drag 0, gravity 1 and no
        // constraints.
        component.constraints = RigidbodyConstraints2D.FreezeRotation;

        component.drag = 200f;
        component.gravityScale = 0f;
        this.m_arrBodyOnSpikes.Add(component);
        if (this.m_gridElement.GetMyPlacement() == 2 || this.m_gridElement.GetMyPlacement() == 3)
        {
            component.drag = 700f;
            component.constraints = (RigidbodyConstraints2D.FreezePositionY | 
                RigidbodyConstraints2D.FreezeRotation);
        }

        // Only the first pinned part raises the spikes; later parts just join the list.
        if (!this.m_showed)
        {
            this.m_showed = true;
            this.m_animator.SetTrigger("attack");
            this.m_attacking = true;

            // The enumerator is kept so that EndAttack can stop it and restart it with no delay.
            this.m_coroutineStopAttack = this.StopAttack(3f);

            StartCoroutine(m_coroutineStopAttack);
            Ragdoll ragdoll = _body.gameObject.GetComponent<RagdollPart>().GetRagdoll();

            // Box parts are pinned, but they do not mark the ragdoll as on spikes or as holding
            // this weapon.
            if (_body.GetComponent<RagdollPart>().IsBoxPartType() == false)
            {
                ragdoll.SetOnSpikes(true);
                ragdoll.AddHoldingWeapon(this);
            }
            
            m_animator.SetBool("stopAttack", false);

            Achievement97.Progress();

            // The sound plays at most once per 0.8 s of the shared timeout.
            if (Spikes._soundAttackTimeout <= 0f)
            {
                Spikes._soundAttackTimeout = 0.8f;
                SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.SPIKES_ATTACK, 0.5f, true, true);
            }
        }
        // This throttles Achievement99. The checker is zero after BuildingMode, so the first pin
        // registers. It is then set to 0.1, and each later pin subtracts one frame's deltaTime,
        // which at 60 fps means about six more pins before the next activation.
        this.m_ach99Checker -= Time.deltaTime;
        if (this.m_ach99Checker < 0f)
        {
            this.m_ach99Checker = 0f;
        }
        if (this.m_ach99Checker <= 0f)
        {
            this.m_ach99Checker = 0.1f;
            Achievement99.AddActivation(Time.time);
        }
        // Blood is sprayed along the trap's local x axis.
        Vector3 normalized = base.transform.TransformVector(new Vector3(1f, 0f, 0f));
        this.m_decalManager.SpawnAllBlood(_body.GetComponent<RagdollPart>(), _body.transform.position, normalized, 1f, true, true);
        this.m_countBodyInSpikes++;
    }
    
    private IEnumerator StopAttack(float _time)
    {
        yield return new WaitForSeconds(_time);

        if (m_showed)
        {
            // Parts are released before m_updateAfterAttack is set, because EndAttack returns
            // early once that flag is true.
            for (int i = 0; i < m_arrBodyOnSpikes.Count; i++)
            {
                EndAttack(m_arrBodyOnSpikes[i].gameObject, false);
            }
            m_arrBodyOnSpikes.Clear();
            m_animator.SetBool("stopAttack", true);
            this.m_updateAfterAttack = true;
            this.m_attacking = false;
            this.m_showed = false;

            m_ragdoll.SetOnSpikes(false);
            m_ragdoll.RemoveHoldingWeapon(this);

            // These achievements count only when no ammo is left as the trap retracts.
            if (m_ammo == 0)
            {
                Achievement98.Progress();

                if (GameMode.IsHandMode())
                {
                    Achievement301.Progress();
                }
            }

            transform.Find("sensor").gameObject.SetActive(false);
            SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.SPIKES_HIDE, 1f, true, true);
        }
        yield break;
    }

    public void EndAttack(GameObject _body, bool _isDeleteFromArr = true)
    {
        if (m_state == 6)
        {
            return;
        }

        // There is nothing to release during the cooldown or when no part is pinned.
        if (this.m_updateAfterAttack || this.m_arrBodyOnSpikes.Count == 0)
        {
            return;
        }

        Ragdoll ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();

        this.m_countBodyInSpikes--;
        _body.gameObject.GetComponent<Rigidbody2D>().drag = 0f;
        _body.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
        _body.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;

        if (_isDeleteFromArr)
        {
            m_arrBodyOnSpikes.Remove(_body.gameObject.GetComponent<Rigidbody2D>());
        }
        // Once the last part is gone, the pending 3 s wait is replaced by an immediate StopAttack.
        if (this.m_countBodyInSpikes == 0 && this.m_coroutineStopAttack != null)
        {
            base.StopCoroutine(this.m_coroutineStopAttack);
            this.m_coroutineStopAttack = this.StopAttack(0f);
            StartCoroutine(m_coroutineStopAttack);
        }
    }

    public override void PlayMode()
    {
        base.PlayMode();
        m_spikes.SetActive(true);
        m_placement = m_gridElement.GetMyPlacement();
        this.BloodOff();
        m_listLifePart = m_ragdoll.GetPartsOfRagdoll(true);

        int style = UnityEngine.Random.Range(0, 2);
        // Every spike child gets sprites 0, 1 and 2 from the skin's list, so the list needs at
        // least three entries.
        m_bloodList = new List<Sprite>(SkinManager.instance.skin.GetSpikeSprites());

        for (int i = 0; i < m_spikes.transform.childCount; i++)
        {
            m_spikes.transform.GetChild(i).Find("blood0").GetComponent<SpriteRenderer>().sprite = m_bloodList[0];
            m_spikes.transform.GetChild(i).Find("blood1").GetComponent<SpriteRenderer>().sprite = m_bloodList[1];
            m_spikes.transform.GetChild(i).Find("blood2").GetComponent<SpriteRenderer>().sprite = m_bloodList[2];
        }
    }

    public override void BuildingMode()
    {
        base.BuildingMode();
        m_attacking = false;
        m_spikes.SetActive(false);
        m_countBodyInSpikes = 0;
        m_ach99Checker = 0f;
        m_arrBodyOnSpikes.Clear();
        m_animator.Play("ship_idle");
        m_currentStoppingTime = 0f;
        m_animator.SetBool("stopAttack", false);
        m_progressor.SetVals(1, 1);

        if (m_bloodList != null)
        {
            m_bloodList.Clear();
            m_bloodList = null;
        }
    }

    private void OnDestroy()
    {
        // Guarded so this decrement cannot push the shared counter below zero.
        if (MaskManager.needMask > 0)
        {
            MaskManager.needMask--;
        }

        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);

        base.StopAllCoroutines();
    }

    private void UpdateStopingBodyOnWalls()
    {
        if (this.m_arrBodyOnSpikes.Count > 0)
        {
            if (m_placement == 2 || m_placement == 3)
            {
                m_currentStoppingTime += Time.deltaTime;
                if (this.m_currentStoppingTime >= m_stopingOffset)
                {
                    this.m_currentStoppingTime = 0f;
                    for (int i = 0; i < this.m_arrBodyOnSpikes.Count; i++)
                    {
                    }
                }
            }
        }
    }

    private void UpdateAfterAttack()
    {
        if (this.m_updateAfterAttack)
        {
            this.m_currentAttackDelay += Time.deltaTime;
            if (this.m_currentAttackDelay >= m_spikeShowDelay)
            {
                this.m_currentAttackDelay = 0f;
                this.m_updateAfterAttack = false;
                transform.Find("sensor").gameObject.SetActive(true);
            }
        }
    }

    private void UpdateAttacking()
    {
        // Each pinned part is attacked once per tick, and m_ammo is then raised by one per part.
        // The loop stops early once m_ammo is at or below zero. If m_ammo is positive afterwards,
        // one is taken off and the bar is updated.
        if (this.m_attacking && this.m_ammo >= 0)
        {
            for (int i = 0; i < this.m_arrBodyOnSpikes.Count; i++)
            {
                this.Attack(this.m_arrBodyOnSpikes[i].gameObject.GetComponent<RagdollPart>(), 0f);
                this.m_ammo++;
                if (m_ammo <= 0)
                {
                    break;
                }
            }
            if (this.m_ammo > 0)
            {
                this.m_ammo--;
                this.m_progressor.SetVals(m_ammo, m_maxAmmo);
            }
        }
        // With no ammo and the spikes retracted, every part is released and removed, and state 6
        // then stops the per-frame work.
        if (this.m_ammo <= 0 && !this.m_showed && m_state != 6)
        {
            while (this.m_arrBodyOnSpikes.Count > 0)
            {
                this.EndAttack(this.m_arrBodyOnSpikes[0].gameObject, true);
            }
            this.m_arrBodyOnSpikes.Clear();
            this.ChangeState(6);
        }
    }
    
    private void SetBlood()
    {
        string put = string.Empty;
        // The overlay follows the remaining ammo fraction: 8 of 10 gives blood0, 5 of 10 gives
        // blood1 and 3 of 10 gives blood2.
        float progress = (float)m_ammo / (float)m_maxAmmo;

        if (progress > 0.7f)
        {
            put = "blood0";

        }
        if (progress > 0.4f && progress <= 0.7f)
        {
            put = "blood1";
        }
        if (progress <= 0.4f)
        {
            put = "blood2";
        }

        if (m_bloodState == put)
        {
            return;
        }

        m_bloodState = put;


        // The chosen layer is switched on and faded in on every spike child. Layers shown earlier
        // are hidden only by BloodOff, which PlayMode calls.
        for (int j = 0; j < m_spikes.transform.childCount; j++)
        {
            m_spikes.transform.GetChild(j).Find(put).gameObject.SetActive(true);

            StartCoroutine(BloodAlpha(m_spikes.transform.GetChild(j).Find(put).gameObject));
        }
    }

    private void BloodOff()
    {
        Transform blood = null;
        for (int i = 0; i < this.m_spikes.transform.childCount; i++)
        {
            blood = this.m_spikes.transform.GetChild(i);
            for (int j = 0; j < blood.childCount; j++)
            {
                blood.GetChild(j).gameObject.SetActive(false);
            }
        }
        m_bloodState = string.Empty;
    }
    
    private IEnumerator BloodAlpha(GameObject _blood)
    {
        Color color = _blood.GetComponent<SpriteRenderer>().color;
        // Alpha rises by 0.02 per frame, so the fade takes about 50 frames.
        for (float i = 0f; i <= 1f; i += 0.02f)
        {
            color.a = i;
            _blood.GetComponent<SpriteRenderer>().color = color;
            yield return null;
        }
        yield break;
    }
}
