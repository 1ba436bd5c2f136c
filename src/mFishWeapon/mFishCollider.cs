/*
 * Controls one fish made by mFishGenerator. It waits as a trigger until a living Player part
 * enters it. It then hinges itself to that part, starts flying and tells the generator to reload.
 * FixedUpdate pushes it along local -X while leashing it to the anchor. The animation's StopFly
 * event releases the joint. Update then either arms an explosion after a blink or fades the fish
 * and destroys it. A static counter tracks how many fishes are holding a ragdoll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mFishCollider : MonoBehaviour
{
    /// <summary>
    /// Shared by all fishes. It goes up once on connect and down once, in StopFly or OnDestroy,
    /// guarded by m_addedCounter.
    /// </summary>
    public static int RAGDOLL_IS_ON_FLYING_FISH = 0;

    mFishGenerator m_fish;
    bool m_connected;
    Rigidbody2D m_body;
    Animator m_anim;
    HingeJoint2D m_joint;
    Transform m_jointPos;
    CircleCollider2D m_circleCollider;
    Transform m_fishBody;
    Transform m_forcePos;
    mFishGenerator m_fishGenerator;
    bool m_inHide;
    bool m_explode;
    float m_damage;
    /// <summary>
    /// Counts down every frame. Contact damage needs it below zero and then resets it to
    /// m_maxDamageDelay, so there is at most one hit per 0.1 s.
    /// </summary>
    float m_damageDelay;
    /// <summary>
    /// Only ever decremented, from its default of 0. An exploding fish therefore arms on its first
    /// Update after StopFly.
    /// </summary>
    float m_delayBeforeExplotionBlink;
    bool m_canExplodeNow;
    bool m_addedCounter;

    GameObject m_trail0;
    GameObject m_trail1;
    bool ready = false;
    AudioSource m_audioSource;

    public float m_explotionDamage = 100;
    public float m_explotionImpulse = 2;
    public float m_explotionImpulseRadius = 5;

    bool m_canConnect = true;
    float m_circleRadius = 0.4f;
    float m_originalMass = 1;
    public float m_force = 50;
    /// <summary>
    /// Fade starts at 2 and drops by deltaTime, so a hidden fish is destroyed about two seconds
    /// after StopFly.
    /// </summary>
    float m_alpha = 2;
    bool m_canDoDamage = true;
    float m_maxDamageDelay = 0.1f;

    public void Init(mFishGenerator fishGenerator, float damage, bool explode)
    {
        m_fish = transform.parent.GetComponent<mFishGenerator>();
        m_explode = explode;
        m_damage = damage;
        m_anim = transform.Find("m_fish_anim").GetComponent<Animator>();
        m_joint = GetComponent<HingeJoint2D>();
        m_jointPos = transform.Find("jointPos");
        m_body = GetComponent<Rigidbody2D>();
        m_forcePos = transform.Find("m_fish_anim/m_fish-m_fish_body/force_pos");
        var particles = transform.Find("m_fish_anim/m_fish-m_fish_body/particles");
        particles.gameObject.SetActive(false);
        m_circleCollider = GetComponent<CircleCollider2D>();
        m_fishBody = transform.Find("m_fish_anim/m_fish-m_fish_body");
        m_originalMass = m_body.mass;
        m_fishGenerator = fishGenerator;
        // The direction arrow is shown only outside play; BuildingMode in the generator turns it
        // back on.
        if (Game.state == "play")
        {
            ShowArrow(false);
        }
        m_trail0 = transform.Find("trail0").gameObject;
        m_trail1 = transform.Find("trail1").gameObject;
        m_trail0.SetActive(false);
        m_trail1.SetActive(false);
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
    }

    void Update()
    {
        m_damageDelay -= Time.deltaTime;
        if (m_inHide)
        {
            // Exploding fishes don't fade. The return keeps them out of the fade branch, and once
            // armed, m_inHide is false, so Update only counts the damage delay.
            if (m_explode)
            {
                m_delayBeforeExplotionBlink -= Time.deltaTime;
                if (m_delayBeforeExplotionBlink < 0)
                {
                    m_inHide = false;
                    m_canExplodeNow = true;
                    m_anim.SetTrigger("blink");
                    m_trail0.SetActive(true);
                }
                return;
            }

            m_alpha -= Time.deltaTime;
            HandyFunctions.SetAlphaRecursevly(gameObject, m_alpha);
            if (m_alpha < 0)
            {
                // jointPos was reparented onto the ragdoll part on connect, so it must be
                // destroyed separately.
                if (m_jointPos != null)
                {
                    Destroy(m_jointPos.gameObject);
                }
                // Balances the IncFish(1) done on connect.
                Achievement165.IncFish(-1);
                Destroy(gameObject);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" && !collision.gameObject.GetComponent<RagdollPart>().isDead)
        {
            // Armed fishes have already passed StopFly, which cleared m_canDoDamage, so the
            // contact damage block below doesn't also run after the deferred Destroy.
            if (m_canExplodeNow)
            {
                RagdollPart part = collision.gameObject.GetComponent<RagdollPart>();
                Vector3 contactPos = collision.GetContact(0).point;
                Functions.ExplotionDamageAndImpulse(part.GetRagdoll(), contactPos, m_explotionImpulseRadius, m_explotionImpulse, m_explotionDamage, (int)RagdollPart.AttackType.FISHWEAPON, m_fishGenerator.gameObject);
                GameObject particle = PoolManager.instance.fishExplotionPool.GetObject();
                // The pooled particle goes back to its pool after its own duration.
                PoolManager.instance.ReturnToPool(PoolManager.instance.fishExplotionPool, particle, particle.GetComponent<ParticleSystem>().main.duration);
                particle.transform.position = contactPos;
                if (Game.instance.GetRagdoll().isDead())
                {
                    Functions.ChangeLayer(particle, "fatality");
                }
                Game.instance.decalManager.SpawnExplotionDecal(contactPos, 0.6f);
                m_fishGenerator.lastPosDealDamage = transform.position;
                SoundManager.PlayMineExplosion(1f);
                Destroy(this.gameObject);
            }
            // Contact damage applies only while flying, before StopFly, and is limited by the
            // delay.
            if (m_canDoDamage && m_damageDelay < 0)
            {
                m_damageDelay = m_maxDamageDelay;
                RagdollPart part = collision.gameObject.GetComponent<RagdollPart>();
                part.GetRagdoll().DealDamage(part.GetPartType(), m_damage, (int)RagdollPart.AttackType.FISHWEAPON, new Vector2(), false, m_fishGenerator.gameObject);
                Vector3 dir = part.transform.position - transform.position;
                // Blood is sprayed along the direction from the fish to the hit part.
                GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(part, collision.GetContact(0).point, dir, 0.6f);
                m_fishGenerator.lastPosDealDamage = transform.position;
            }
        }
        else if (collision.gameObject.tag != "Player")
        {
            // Non-Player objects play a bounce sound. Dead Player parts get no sound and no
            // damage.
            SoundManager.PlayFishBounce(m_audioSource, 0.3f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Connects only once, because m_canConnect is cleared below.
        if (collision.gameObject.tag == "Player" && !collision.gameObject.GetComponent<RagdollPart>().isDead && m_canConnect)
        {
            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.WHEEL_ATTACK, 0.4f);
            var particles = transform.Find("m_fish_anim/m_fish-m_fish_body/particles");
            particles.gameObject.SetActive(true);
            m_connected = true;
            Game.instance.GetRagdoll().fish = gameObject;
            Achievement165.IncFish(1);
            m_anim.SetTrigger("fly");
            SoundManager.PlayFishAir(m_audioSource, 0.5f);

            // The anchor is moved onto the hit part at the fish's position, so it follows the
            // part. The joint anchor is that point in the fish's local space.
            m_jointPos.parent = collision.gameObject.transform;
            m_jointPos.transform.position = transform.position;
            m_joint.connectedBody = collision.gameObject.GetComponent<Rigidbody2D>();
            m_joint.enabled = true;
            m_joint.anchor = m_body.transform.InverseTransformPoint(m_jointPos.position);
            // The fish becomes dynamic and solid and changes layer, so it now collides instead of
            // triggering.
            m_body.isKinematic = false;
            gameObject.layer = LayerMask.NameToLayer("bulletCollisionWithWeapon");
            GetComponent<CircleCollider2D>().isTrigger = false;
            m_canConnect = false;
            // Lets the generator move this fish to its launched list and free the slot for the
            // next one.
            m_fishGenerator.Reload();
            m_addedCounter = true;
            RAGDOLL_IS_ON_FLYING_FISH += 1;
        }
    }

    public void ShowArrow(bool flag)
    {
        Transform arrow = transform.Find("arrow");
        arrow.gameObject.SetActive(flag);
    }
    public bool canConnect
    {
        get
        {
            return m_canConnect;
        }
    }
    public void StopFly()
    {
        m_canDoDamage = false;
        m_body.isKinematic = false;
        m_connected = false;
        Game.instance.GetRagdoll().fish = null;
        m_joint.enabled = false;
        // The child particle system is stopped explicitly as well as the parent.
        transform.Find("m_fish_anim/m_fish-m_fish_body/particles").GetComponent<ParticleSystem>().Stop();
        transform.Find("m_fish_anim/m_fish-m_fish_body/particles/particles2").GetComponent<ParticleSystem>().Stop();
        m_body.gravityScale = 0.5f;
        // Lighter mass and half gravity let the released fish drift down. m_inHide then hands
        // control to Update.
        m_body.mass = 0.2f;
        m_inHide = true;
        if (m_addedCounter)
        {
            m_addedCounter = false;
            RAGDOLL_IS_ON_FLYING_FISH -= 1;
        }
    }
    protected void FixedUpdate()
    {
        if (m_connected)
        {
            if (m_jointPos != null)
            {
                // Thrust runs only while the animation plays; SetInTeleport sets speed 0 to freeze
                // it. Pushing at force_pos both moves and turns the fish, and the collider radius
                // follows the body's x scale.
                if (m_anim.speed > 0)
                {
                    Vector2 force = m_body.transform.TransformVector(new Vector3(-1, 0, 0)) * m_force;
                    m_body.AddForceAtPosition(force, m_forcePos.position);
                    m_circleCollider.radius = m_circleRadius * m_fishBody.localScale.x;
                }
                var dir = m_body.transform.position - m_jointPos.position;
                // This is the leash. If the fish drifts farther than the collider radius from the
                // anchor, it is snapped back onto that circle. With radius 0.4 and a distance of
                // 1, it is placed 0.4 from the anchor in the same direction.
                if (dir.magnitude > m_circleCollider.radius)
                {
                    dir = dir.normalized * m_circleCollider.radius;
                    m_body.transform.position = m_jointPos.position + dir;
                }
            }
        }
    }
    public void Ready()
    {
        // The layer switches to "weapon" only on the first call.
        if (!ready)
        {
            ready = true;
            gameObject.layer = LayerMask.NameToLayer("weapon");
        }
    }
    public void ChangeTrail()
    {
        // If neither trail is active, trail0 is turned on.
        if (m_trail0.activeSelf)
        {
            m_trail0.SetActive(false);
            m_trail1.SetActive(true);
        }
        else
        {
            m_trail0.SetActive(true);
            m_trail1.SetActive(false);
        }
    }
    public void SetInTeleport(bool val)
    {
        GetComponent<Collider2D>().isTrigger = val;
        if (val)
        {
            m_anim.speed = 0;
        }
        else
        {
            m_anim.speed = 1;

        }
        // The coroutine is started whatever val is. After one second it restores a solid collider
        // and normal animation speed.
        StartCoroutine(OutTeleport());
    }
    IEnumerator OutTeleport()
    {
        yield return new WaitForSeconds(1);
        GetComponent<Collider2D>().isTrigger = false;
        m_anim.speed = 1;
    }
    public bool isConnected
    {
        get
        {
            return m_connected;
        }
    }
    private void OnDestroy()
    {
        // Releases the counter if the fish is destroyed while still holding a ragdoll.
        if (m_addedCounter)
        {
            m_addedCounter = false;
            RAGDOLL_IS_ON_FLYING_FISH -= 1;
        }
        StopAllCoroutines();
    }
}
