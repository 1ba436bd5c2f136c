/*
 * Drives a motorised spinning wheel weapon that grabs ragdoll parts and damages them while it
 * holds them. Sensors report parts through AddPart, DamagePart and RemovePart. The first claimed
 * part spends one ammo, starts the hinge motor and begins a hold. During the hold, FixedUpdate
 * periodically damages every part pinned by limited hinge joints. Update ends the hold after
 * m_maxHoldTime, destroys the joints and starts an m_attackDelay cooldown; new parts are only
 * recorded during it and are attached when it expires. BuildingMode and PlayMode switch between a
 * static editable wheel and a dynamic one, and PlayMode loads the blood sprites that AddBlood
 * needs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wheel : BaseWeapon
{
    /// <summary>
    /// Parts currently reported inside the wheel. The list is cleared on release and in building
    /// mode, and it also fills during the post-release cooldown.
    /// </summary>
    private List<RagdollPart> m_parts = new List<RagdollPart>();
    /// <summary>
    /// Hinge joints that OnPartAdded adds to ragdoll parts; they are destroyed on release, or per
    /// part in RemovePart.
    /// </summary>
    private List<HingeJoint2D> m_newRagdollJoints = new List<HingeJoint2D>();
    public AudioClip m_rotation;
    public AudioClip m_stop;
    public AudioClip m_turbo;
    /// <summary>
    /// Countdown to the next periodic damage tick while holding.
    /// </summary>
    private float m_periodicDamageDelay;
    public float m_maxMotorSpeed = 50f;
    public float m_motorSpeed = 50f;
    public float m_maxHoldTime = 3f;
    public float m_periodicDamageMaxDelay = 0.5f;
    private HingeJoint2D m_hingeJoint;
    private GameObject m_wheel;
    private Rigidbody2D m_wheelBody;
    private float m_currHoldTime;
    /// <summary>
    /// Seconds left of the post-release cooldown; while this is positive, AddPart records parts
    /// without attaching them.
    /// </summary>
    private bool m_inHold;
    private float m_noContactsTime;
    private CircleProgressor m_progressor;
    /// <summary>
    /// Sign of rotation, either 1 or -1; it multiplies both the motor speed and m_rotationSpeed.
    /// </summary>
    private float m_dirrection = 1f;
    private Transform m_rotationDirection;
    private SpriteRenderer m_rotationSprite;
    private Transform m_cog;
    private DecalManager m_decalManager;
    private int wtfCounter = 5;
    private bool m_inited;
    private bool m_inBlink;
    /// <summary>
    /// Blink step counter that cycles 0, 2, 1, 0; joints are enabled only on the 0 step.
    /// </summary>
    private int m_blinkValue;
    private int m_maxBlinkValue = 2;
    private GameObject m_turboIndicator;
    private const float ROTATION_SPEED_NORMAL = 50f;
    private const float ROTATION_SPEED_TURBO = 500f;
    private const float TURBO_MUL = 9f;
    private List<Sprite> m_bloodSprites;
    private CircleCollider2D m_wheelCollider;
    private bool m_needDamageSound;
    /// <summary>
    /// Delay before the queued attack sound plays; DamageAllParts sets it negative so the sound
    /// plays on the next Update.
    /// </summary>
    private float m_soundAttackDelay = MAX_SOUND_DELAY;
    private const float MAX_SOUND_DELAY = 0.5f;

    protected override void Start()
    {
        this.Init();
    } //end Start()

    /// <summary>
    /// Public and guarded by m_inited, so repeated calls, including the one from Start, set up
    /// base.Start and the child lookups only once.
    /// </summary>
    public void Init()
    {
        if (this.m_inited)
            return;
        this.m_inited = true;
        base.Start();
        this.m_wheel = this.transform.Find("wheel").gameObject;
        this.m_wheelBody = this.m_wheel.GetComponent<Rigidbody2D>();
        this.m_hingeJoint = this.transform.Find("wheel").GetComponent<HingeJoint2D>();
        this.m_wheelCollider = this.m_wheel.GetComponent<CircleCollider2D>();
        // The motor stays at zero speed until a hold starts and sets it to m_maxMotorSpeed.
        this.m_motorSpeed = 0.0f;
        this.ResetBlood();
        this.m_rotationDirection = this.transform.Find("rotation_dirrection");
        this.m_rotationSprite = this.m_rotationDirection.GetComponent<SpriteRenderer>();
        this.m_progressor = this.transform.Find("circle_progressor").GetComponent<CircleProgressor>();
        this.m_rotationDirection.GetComponent<Animator>().SetBool("clockwise", (double) this.m_dirrection == 1.0);
        this.m_cog = this.transform.Find("cog");
        this.m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        this.m_turboIndicator = this.transform.Find("turbo_indicator").gameObject;
        this.m_progressorLayer = "WeaponsDungeonBack";
        this.m_turboIndicator.SetActive(false);
        // A stored speed of magnitude 500 means turbo, so the indicator is shown; a stored 0 falls
        // back to the normal 50.
        if (Mathf.Abs(this.m_rotationSpeed) == ROTATION_SPEED_TURBO)
            this.m_turboIndicator.SetActive(true);
        if (this.m_rotationSpeed == 0.0)
            this.m_rotationSpeed = ROTATION_SPEED_NORMAL;
        this.m_maxMotorSpeed = Mathf.Abs(this.m_rotationSpeed);
        // A negative stored speed means the opposite direction. For example, -500 gives
        // m_maxMotorSpeed 500, ChangeDirrection sets m_dirrection to -1, and UpdateMotorSpeed
        // writes back -500.
        if ((double) this.m_rotationSpeed < 0.0)
            this.ChangeDirrection();
        this.UpdateMotorSpeed();
    } //end Init()

    protected override void Update()
    {
        base.Update();
        this.UpdateRagdollOnRocket();
        // When the post-release cooldown crosses zero, every part that entered during it is
        // attached.
        if ((double) this.m_noContactsTime > 0.0)
        {
            this.m_noContactsTime -= Time.deltaTime;
            if ((double) this.m_noContactsTime < 0.0)
            {
                foreach (RagdollPart part in this.m_parts)
                    this.OnPartAdded(part);
            }
        }
        if (this.m_inHold)
        {
          this.m_currHoldTime += Time.deltaTime;
          // The hold ends once the timer exceeds the limit: the ragdoll is released and the motor
          // is cut, and the stop sound is skipped in turbo.
          if ((double) this.m_currHoldTime > (double) this.m_maxHoldTime)
          {
            this.m_inHold = false;
            this.ReleaseRagdoll();
            this.m_hingeJoint.useMotor = false;
            this.m_needDamageSound = false;
            if (!this.IsInTurbo())
            {
              this._audioSource.Stop();
              this._audioSource.PlayOneShot(this.m_stop, 1f);
            }
          }
        }
        // The cog turns at five times the wheel's angle; a wheel at 10 degrees puts the cog at 50.
        this.m_cog.transform.eulerAngles = new Vector3(0.0f, 0.0f, this.m_wheel.transform.rotation.eulerAngles.z * 5f);
        // Plays at most one attack sound per delay window, then rearms the delay to 0.5 seconds.
        if (this.m_needDamageSound)
        {
            this.m_soundAttackDelay -= Time.deltaTime;
            if ((double) this.m_soundAttackDelay < 0.0)
            {
                SoundManager.PlaySoundWeapon(this._audioSource, WeaponSoundType.WHEEL_ATTACK, 0.2f);
                this.m_needDamageSound = false;
                this.m_soundAttackDelay = MAX_SOUND_DELAY;
            }
        }
    } //end Update()

    /// <summary>
    /// Acts only in game mode 2. The wheel collider becomes a trigger while the ragdoll is on a
    /// rocket, in a death ray or on a stake, and turns solid otherwise; isTrigger is written only
    /// when it has to change.
    /// </summary>
    private void UpdateRagdollOnRocket()
    {
        if (GameMode.GetGameMode() != 2 || (Object) this.m_ragdoll == (Object) null)
            return;
        if (this.m_ragdoll.isOnRocket || this.m_ragdoll.isInDeathRay || this.m_ragdoll.isOnStake)
        {
            if (((Collider2D) this.m_wheelCollider).isTrigger)
                return;
            ((Collider2D) this.m_wheelCollider).isTrigger = true;
        }
        else
        {
            if (!((Collider2D) this.m_wheelCollider).isTrigger)
                return;
            ((Collider2D) this.m_wheelCollider).isTrigger = false;
        }
    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Without the motor the wheel coasts, losing 2% of its angular velocity each physics step.
        if (!this.m_hingeJoint.useMotor)
            this.m_wheelBody.angularVelocity *= 0.98f;
        // While blinking, the added joints are enabled on one physics step out of every three.
        if (this.m_inBlink)
        {
            foreach (Behaviour hinjeJoint in this.m_newRagdollJoints)
                hinjeJoint.enabled = this.m_blinkValue == 0;
            --this.m_blinkValue;
            if (this.m_blinkValue < 0)
                this.m_blinkValue = this.m_maxBlinkValue;
        }
        if (!this.m_inHold)
            return;
        // Damage ticks at a random interval of 0.9 to 1.1 times m_periodicDamageMaxDelay, which is
        // 0.45 to 0.55 seconds by default.
        this.m_periodicDamageDelay -= Time.fixedDeltaTime;
        if ((double) this.m_periodicDamageDelay < 0.0)
        {
            this.m_periodicDamageDelay = Random.Range(0.9f, 1.1f) * this.m_periodicDamageMaxDelay;
            this.DamageAllParts();
            // Setting the hold time to the limit means the next Update, which adds deltaTime and
            // compares with greater-than, ends the hold.
            if (Game.instance.GetRagdoll().isDead())
                this.m_currHoldTime = m_maxHoldTime;
        }
        // If no held part is alive, including when the list is empty, the ragdoll's wheel claim is
        // dropped.
        bool flag = true;
        foreach (RagdollPart part in this.m_parts)
        {
            if (!part.isDead)
                flag = false;
        }
        if (!flag)
            return;
        this.m_ragdoll.onWheel = null;
    } //end FixedUpdate()

    /// <summary>
    /// Deals full m_damage to each living held part and sprays blood outward from m_center through
    /// the part.
    /// </summary>
    private void DamageAllParts()
    {
        foreach (RagdollPart part in this.m_parts)
        {
            if (!part.isDead)
            {
                this.m_ragdoll.DealDamage(part.GetPartType(), this.m_damage, 42, new Vector2(0.0f, 0.0f), false, this.gameObject, 0);
                Vector3 normalized = (part.transform.position - this.m_center.transform.position).normalized;
                this.m_decalManager.SpawnAllBlood(part, part.transform.position, normalized, 1f, true, true);
            }
        }
        m_needDamageSound = true;
        m_soundAttackDelay = -1;
    } //end DamageAllParts()

    /// <summary>
    /// Returns the wheel to an editable state: a static, unrotated body with the hinge off, no held
    /// parts, blood, hold or cooldown, and the progressor shown full.
    /// </summary>
    public override void BuildingMode()
    {
        base.BuildingMode();
        this.m_hingeJoint.enabled = false;
        this.m_wheelBody.bodyType = RigidbodyType2D.Static;
        this.m_wheel.transform.rotation = new Quaternion();
        this.m_parts.Clear();
        this.ResetBlood();
        this.m_inHold = false;
        this.m_progressor.SetVals(this.m_maxAmmo, this.m_maxAmmo);
        this.m_rotationSprite.enabled = true;
        this.m_currHoldTime = 0.0f;
        this.m_noContactsTime = 0.0f;
        this._audioSource.Stop();
        // Blood sprites are set to null, so the next AddBlood starts each spike at the first
        // sprite.
        Transform transform = this.transform.Find("wheel/spikes");
        for (int index = 0; index < transform.childCount; ++index)
            transform.GetChild(index).Find("blood_spike").GetComponent<SpriteRenderer>().sprite = (Sprite) null;
    } //end BuildingMode()

    /// <summary>
    /// Makes the wheel dynamic with the hinge on, but the motor stays idle until a part is grabbed;
    /// the skin's blood sprites loaded here are required by AddBlood.
    /// </summary>
    public override void PlayMode()
    {
        base.PlayMode();
        this.m_wheelBody.bodyType = RigidbodyType2D.Dynamic;
        this.m_hingeJoint.enabled = true;
        this.m_hingeJoint.useMotor = false;
        this.m_rotationSprite.enabled = false;
        this.m_bloodSprites = SkinManager.instance.skin.GetDungeonWheelSprites();
    } //end PlayMode()

    /// <summary>
    /// A new part is listed once, with an attack sound if a hold is already running. OnPartAdded
    /// then runs on every call outside the cooldown, whether or not the part was already listed.
    /// </summary>
    public void AddPart(RagdollPart part)
    {
        if (!this.m_parts.Contains(part))
        {
            if (this.m_inHold)
            {    
                SoundManager.PlaySoundWeapon(this._audioSource, WeaponSoundType.WHEEL_ATTACK, 0.2f);
            }
            this.m_parts.Add(part);
        }
        if ((double) this.m_noContactsTime > 0.0)
            return;
        this.OnPartAdded(part);
    } //end AddPart()

    /// <summary>
    /// Does nothing once the player ragdoll is dead. Otherwise it adds blood, then skips the part
    /// if no ammo remains, or if another wheel has claimed its ragdoll and the part is not a box
    /// part.
    /// </summary>
    private void OnPartAdded(RagdollPart part)
    {
        if (Game.instance.GetRagdoll().isDead())
            return;
        this.AddBlood(part.transform.position);
        if (!((Object) part.GetRagdoll().onWheel == (Object) this) && !((Object) part.GetRagdoll().onWheel == (Object) null) && !part.IsBoxPartType() || this.m_ammo <= 0)
            return;
        if (!part.IsBoxPartType())
            part.GetRagdoll().onWheel = this;
        // The first claim of a hold spends one ammo, starts the motor at m_maxMotorSpeed and
        // resets the hold timer; later parts only get a joint.
        if (!this.m_inHold)
        {
            --this.m_ammo;
            this.m_progressor.SetVals(this.m_ammo, this.m_maxAmmo);
            if (this.m_ammo == 0)
                Achievement152.Complete();
            SoundManager.PlaySoundWeapon(this._audioSource, WeaponSoundType.WHEEL_ATTACK, 0.2f);
            this.m_inHold = true;
            if (!part.IsBoxPartType())
                part.GetRagdoll().AddHoldingWeapon((BaseWeapon) this);
            this.m_currHoldTime = 0.0f;
            this.m_motorSpeed = this.m_maxMotorSpeed;
            this.m_hingeJoint.useMotor = true;
            this.UpdateMotorSpeed();
            // Turbo shortens the hold to a ninth: with m_maxHoldTime 3 the timer starts at 3 -
            // 3/9, about 2.67, which leaves about a third of a second.
            if ((double) Mathf.Abs(this.m_rotationSpeed) == ROTATION_SPEED_TURBO)
            {
                this.m_currHoldTime = this.m_maxHoldTime - this.m_maxHoldTime / TURBO_MUL;
                this._audioSource.PlayOneShot(this.m_turbo, 0.35f);
            }
            else
                this._audioSource.PlayOneShot(this.m_rotation, 0.5f);
            Achievement154.Progress(this.gameObject);
        }
        // Pins the part to the wheel body with a hinge limited to between -1 and 1 degrees, so the
        // part turns with the wheel; the joint is recorded for later removal.
        HingeJoint2D newHingeJoint = (object) part.gameObject.AddComponent(typeof (HingeJoint2D)) as HingeJoint2D;
        newHingeJoint.connectedBody = this.m_wheelBody;
        newHingeJoint.useLimits = true;
        newHingeJoint.limits = new JointAngleLimits2D() {min = -1f, max = 1f};
        newHingeJoint.enableCollision = true;
        m_newRagdollJoints.Add(newHingeJoint);
    } //end OnPartAdded()

    /// <summary>
    /// The part always leaves m_parts, but its joints are destroyed only while the ragdoll is
    /// inScale.
    /// </summary>
    public void RemovePart(RagdollPart part)
    {
        this.m_parts.Remove(part);
        if (!this.m_ragdoll.inScale)
            return;
        for (int index = 0; index < m_newRagdollJoints.Count; ++index)
        {
            HingeJoint2D newRagdollJoint = m_newRagdollJoints[index];
            if ((Object) newRagdollJoint.gameObject.GetComponent<RagdollPart>() == (Object) part)
            {
                this.m_newRagdollJoints.Remove(newRagdollJoint);
                Object.Destroy((Object) newRagdollJoint);
                // Steps back so the joint that shifted into this slot is checked next.
                --index;
            }
        }
    } //end RemovePart()

    /// <summary>
    /// Handles contact with parts the wheel is not holding, gated by each part's own wheel damage
    /// timer. m_damage is cut to a twentieth for the call and then restored; for example, 40
    /// becomes 2.
    /// </summary>
    public void DamagePart(RagdollPart part)
    {
        float damage = this.m_damage;
        this.m_damage = this.m_damage / 20f;
        if (part.CanTakeWheelDamage() && (Object) part.GetRagdoll().onWheel != (Object) this)
        {
            this.Attack(part, 0.0f);
            this.AddBlood(part.transform.position);
            part.ResetWheelDamageTime();
            m_needDamageSound = true;
        }
        this.m_damage = damage;
    } //end DamagePart()

    /// <summary>
    /// Ends a hold: drops the claim, forgets all parts, destroys every added joint, unregisters
    /// from the player ragdoll and starts the m_attackDelay cooldown.
    /// </summary>
    private void ReleaseRagdoll()
    {
        this.m_ragdoll.onWheel = null;
        this.m_inHold = false;
        this.m_parts.Clear();
        for (int index = 0; index < m_newRagdollJoints.Count; ++index)
            Object.Destroy((Object) m_newRagdollJoints[index]);
	    Game.instance.GetRagdoll().RemoveHoldingWeapon(this);
        this.m_newRagdollJoints.Clear();
        this.m_noContactsTime = this.m_attackDelay;
        if (this.m_ammo == 0)
            this.m_hingeJoint.useMotor = false;
        Achievement227.Reset();
    } //end ReleaseRagdoll()

    /// <summary>
    /// Advances the blood on each spike that lies within 17 degrees of the direction from the wheel
    /// centre to the given position.
    /// </summary>
    private void AddBlood(Vector3 position)
    {
        Vector3 normalized = (position - this.m_wheel.transform.position).normalized;
        float angle = 17f;

        Transform transform = this.transform.Find("wheel/spikes");
        for (int index = 0; index < transform.childCount; ++index)
        {
            Transform child = transform.GetChild(index);
            Vector3 v1 = (child.position - this.m_wheel.transform.position).normalized;
            float num = Vector3.Angle(normalized, v1);
            if ((double) num < (double) angle)
            {
                Sprite sprite = child.transform.Find("blood_spike").GetComponent<SpriteRenderer>().sprite;
                string str = "fake";
                if ((Object) sprite != (Object) null)
                    str = child.transform.Find("blood_spike").GetComponent<SpriteRenderer>().sprite.name;
                char ch = str[str.Length - 1];
                // IndexOf gives -1 for a null or unlisted sprite, so that spike starts at the
                // first sprite. With three sprites, a spike already at index 2 stays there, since
                // 3 is not below the count.
                int index1 = this.m_bloodSprites.IndexOf(child.transform.Find("blood_spike").GetComponent<SpriteRenderer>().sprite) + 1;
                if (index1 < this.m_bloodSprites.Count)
                {
                    if (!child.transform.Find("blood_spike").gameObject.activeSelf)
                        child.transform.Find("blood_spike").gameObject.SetActive(true);
                    child.transform.Find("blood_spike").GetComponent<SpriteRenderer>().sprite = this.m_bloodSprites[index1];
                }
            }
        }
    } //end AddBlood()

    /// <summary>
    /// Hides every blood spike and sets its animator blood level to zero.
    /// </summary>
    private void ResetBlood()
    {
        Transform transform = this.transform.Find("wheel/spikes");
        for (int index = 0; index < transform.childCount; ++index)
        {
            transform.GetChild(index).transform.Find("blood_spike").gameObject.SetActive(false);
            transform.GetChild(index).transform.Find("blood_spike").GetComponent<Animator>().SetInteger("blood_lvl", 0);
        }
    } //end ResetBlood()

    /// <summary>
    /// Empty override: Attack calls on a wheel, including those from DamagePart, do nothing here.
    /// </summary>
    protected override void Attack(RagdollPart _part, float distance)
    {
    } //end Attack()

    /// <summary>
    /// Flips the direction sign, reapplies the motor with it and updates the arrow animation.
    /// </summary>
    public void ChangeDirrection()
    {
        this.m_dirrection *= -1f;
        this.UpdateMotorSpeed();
        this.m_rotationDirection.GetComponent<Animator>().SetBool("clockwise", (double) this.m_dirrection == 1.0);
    } //end ChangeDirrection()

    /// <summary>
    /// Motor speed is m_motorSpeed times the direction, with a fixed 50000 torque cap;
    /// m_rotationSpeed keeps the magnitude of m_maxMotorSpeed and the sign of the direction.
    /// </summary>
    private void UpdateMotorSpeed()
    {
        JointMotor2D jointMotor2D = new JointMotor2D() {motorSpeed = this.m_motorSpeed * this.m_dirrection, maxMotorTorque = 50000f};
        this.m_hingeJoint.motor = jointMotor2D;
        this.m_rotationSpeed = this.m_maxMotorSpeed * this.m_dirrection;
    } //end UpdateMotorSpeed()

    /// <summary>
    /// Turns blinking on or off starting from step zero; turning it off re-enables every added
    /// joint.
    /// </summary>
    public void BlinkJoints(bool flag)
    {
        this.m_inBlink = flag;
        this.m_blinkValue = 0;
        if (flag)
            return;
        foreach (Behaviour newRagdollJoint in this.m_newRagdollJoints)
            newRagdollJoint.enabled = true;
    }
    
    /// <summary>
    /// Toggles between 50 and 500 while keeping the direction, and any other magnitude goes to 50.
    /// The motor is not reapplied here, so the new speed takes effect at the next hold's
    /// UpdateMotorSpeed; InitLevel recomputes the ammo multiplier.
    /// </summary>
    public void ChangeTurbo()
    {
        this.m_turboIndicator.SetActive(false);
        if ((double) Mathf.Abs(this.m_rotationSpeed) == ROTATION_SPEED_NORMAL)
        {
            this.m_rotationSpeed = ROTATION_SPEED_TURBO * this.m_dirrection;
            this.m_turboIndicator.SetActive(true);
        }
        else
            this.m_rotationSpeed = ROTATION_SPEED_NORMAL * this.m_dirrection;
        this.m_maxMotorSpeed = Mathf.Abs(this.m_rotationSpeed);
        this.InitLevel(this.m_lvl);
    } //end ChangeTurbo()

    public bool IsInTurbo()
    {
      return (double) Mathf.Abs(this.m_rotationSpeed) == ROTATION_SPEED_TURBO;
    }

    /// <summary>
    /// Level 1 sets an ammo multiplier of 1, and level 2 sets 1.5, or 3 (9/3) in turbo; other
    /// levels leave the multiplier unchanged.
    /// </summary>
    public override void InitLevel(int lvl)
    {
        this.m_lvl = lvl;
        switch (this.m_lvl)
        {
        case 1:
            this.m_maxAmmoMultipler = 1f;
            break;
        case 2:
            this.m_maxAmmoMultipler = 1.5f;
            if ((double) Mathf.Abs(this.m_rotationSpeed) != ROTATION_SPEED_TURBO)
                break;
                this.m_maxAmmoMultipler = TURBO_MUL / 3f;
            break;
        }
    } //end InitLevel()

    public override void SetProgressorLayer(string _layerName)
    {
        this.transform.Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, this.m_progressorOrderInLayer);
    } //end SetProgressorLayer()

    /// <summary>
    /// Skipped while m_isInMouse is set; otherwise it restores the progressor to m_progressorLayer,
    /// which Init sets to WeaponsDungeonBack.
    /// </summary>
    public override void ResetProgressorLayer()
    {
        if ((bool) this.m_isInMouse)
          return;
        this.m_progressor.SetLayer(this.m_progressorLayer, this.m_progressorOrderInLayer);
    } //end ResetProgressorLayer()
}
