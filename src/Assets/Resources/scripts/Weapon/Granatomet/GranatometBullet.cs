/*
 * Grenade fired by the launcher: it bounces off anything not tagged Player, and on its first
 * contact with a living ragdoll part it deals area damage and impulse and flags itself for
 * removal, after which Update destroys it and spawns a pooled explosion plus decals. From a level
 * 2 weapon, each non-player bounce raises an internal level up to 7, and levels 4 and 6 recolour
 * the trails and raise damage. CopyTrail and SwapTrailsEnd swap its two trail renderers in two
 * steps.
 */
using UnityEngine;
using System.Collections;

public class GranatometBullet : MonoBehaviour
{
    public GameObject m_explotionPrefab;

    public int m_lvl1Damage = 10;
    public int m_lvl2Damage = 15;
    public int m_lvl3Damage = 20;

    int m_currDamage;

    public float m_explotionRadius = 1.5f;

    public float m_explotionImpulse = 3f;

    bool m_needDestroy;

    bool m_hitWithAxe;

    BulletStat m_bulletStat;

    Animator m_anim;

    TrailRenderer m_whiteTrail;
    TrailRenderer m_whiteTrail2;

    Ragdoll m_ragdoll;

    AudioSource _audioSource;

    int m_lvl = 1;
    int m_weaponLvl = 1;

    Transform oldTrail;
    Transform newTrail;

    // Use this for initialization
    void Start()
    {
        m_anim = GetComponent<Animator>();
        m_whiteTrail = transform.Find("white_trail").GetComponent<TrailRenderer>();
        m_whiteTrail2 = transform.Find("white_trail2").GetComponent<TrailRenderer>();

        m_bulletStat = GetComponent<BulletStat>();

        m_currDamage = m_lvl1Damage;

        _audioSource = GetComponent<AudioSource>();

        m_ragdoll = Game.instance.GetRagdoll();

        UpdateTrails();
    }

    public void Init(int lvl)
    {
        // Called by the launcher right after Instantiate, before this object's Start runs.
        m_weaponLvl = lvl;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_needDestroy)
        {
            // Destroy takes effect at the end of the frame, so the lines below can still read this
            // transform.
            Destroy(gameObject);
            Vector3 tmpPoz = transform.position;
            tmpPoz.z = -1;
            GameObject tmpExplotion = PoolManager.instance.granatometBulletExplosionPool.GetObject();

            tmpExplotion.transform.position = tmpPoz;
            PoolManager.instance.ReturnToPool(PoolManager.instance.granatometBulletExplosionPool, tmpExplotion, 1.5f);



            Game.instance.decalManager.SpawnExplotionDecal(transform.position, 0.5f);
            Vector3 tmpAim = new Vector3(1, 0, 0);
            tmpAim = transform.TransformVector(tmpAim);
            Game.instance.decalManager.SpawnAllBlood(null, transform.position, tmpAim, 1, true, true);
            
            m_needDestroy = false;

            if(m_ragdoll.isDead())
            {
                Functions.ChangeLayer(tmpExplotion, "fatality");
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        string tag = coll.gameObject.tag;
        if (tag == "Player")
        {
            RagdollPart tmpPart = coll.gameObject.GetComponent<RagdollPart>();
            // Dead parts are ignored, and the m_needDestroy check makes a grenade explode at most
            // once even if it touches several parts in one frame.
            if (!tmpPart.isDead && !m_needDestroy)
            {
                m_needDestroy = true;
                SoundManager.PlayGrenadeExplosion(1f);
                Functions.ExplotionDamageAndImpulse(tmpPart.GetRagdoll(), gameObject.transform.position, m_explotionRadius, m_explotionImpulse, m_currDamage, 30, null);
                // Counts for the axe achievement only if the grenade's last non-player contact was
                // an axe blade.
                if (m_hitWithAxe)
                {
                    Achievement119.Progress();
                }

                Achievement118.Progress();
            }
        }
        else if(tag != "Player")
        {
            Achievement117.Progress();
            // Only grenades from a level 2 weapon grow; from level 1, the third bounce reaches 4
            // (damage 15) and the fifth reaches 6 (damage 20), and growth stops at 7.
            if(m_weaponLvl == 2)
            {
                if (m_lvl < 7)
                {
                    m_lvl++;
                    UpdateTrails();
                }
            }

            if (!m_needDestroy)
            {
                // Bounce volume follows impact speed: relative speed 4 gives 0.5 and volume 0.2,
                // while speeds up to 0.8 stay silent.
                float tmpSpeedMultipler = Mathf.Clamp(coll.relativeVelocity.magnitude / 8, 0, 1);
                if (tmpSpeedMultipler > 0.1f)
                    WeaponSound.PlayGrenadeJump(_audioSource, tmpSpeedMultipler * 0.4f);
            }
        }

        if(tag == "axe_blade")
        {
            m_hitWithAxe = true;
        }else if(tag != "Player")
        {
            m_hitWithAxe = false;
        }
    }

    /// <summary>
    /// Freezes the grenade in place: stops and straightens the body, makes it kinematic, turns off
    /// its collider and hides its image.
    /// </summary>
    void Disable()
    {
        Rigidbody2D tmpBody = GetComponent<Rigidbody2D>();
        tmpBody.velocity = new Vector2();
        tmpBody.rotation = 0;
        tmpBody.isKinematic = true;
        GetComponent<CircleCollider2D>().enabled = false;
        transform.Find("img").gameObject.SetActive(false);
    }

    //lvl 4 - > 2
    //lvl 6 - > 3
    void UpdateTrails()
    {
        // Only levels 4 and 6 change anything here; other levels, including the starting 1, just
        // reapply the trail sorting below.
        switch(m_lvl)
        {
            case 4:
                m_whiteTrail.startColor = new Color(0.5f, 0.5f, 0.0f, 0.5f);
                m_whiteTrail2.startColor = new Color(0.5f, 0.5f, 0.0f, 0.5f);
                m_anim.SetInteger("lvl", 2);
                m_currDamage = m_lvl2Damage;
            break;
            case 6:
                m_whiteTrail.startColor = new Color(0.5f, 0.0f, 0.0f, 0.5f);
                m_whiteTrail2.startColor = new Color(0.5f, 0.0f, 0.0f, 0.5f);
                m_anim.SetInteger("lvl", 3);
                m_currDamage = m_lvl3Damage;
            break;
        }

        if (m_whiteTrail != null)
        {
            m_whiteTrail.sortingLayerName = "FX";
            m_whiteTrail.sortingOrder = 70;
        }
        if(m_whiteTrail2 != null)
        {
            m_whiteTrail2.sortingLayerName = "FX";
            m_whiteTrail2.sortingOrder = 70;
        }
    }

    public void CopyTrail()
    {
        // Whichever trail is currently a child of the grenade is the old one and gets detached
        // into the world; the other is attached in its place, cleared and kept hidden until
        // SwapTrailsEnd.
        if (m_whiteTrail.transform.parent == transform)
        {
            oldTrail = m_whiteTrail.transform;
            newTrail = m_whiteTrail2.transform;
        }else
        {
            oldTrail = m_whiteTrail2.transform;
            newTrail = m_whiteTrail.transform;
        }

        newTrail.gameObject.SetActive(false);
        newTrail.transform.parent = transform;
        newTrail.transform.localPosition = oldTrail.transform.localPosition;
        TrailRenderer tmpWhiteTrail = newTrail.GetComponent<TrailRenderer>();
        tmpWhiteTrail.Clear();

        oldTrail.parent = null;
    }

    /// <summary>
    /// Second step of the swap; it relies on CopyTrail having set newTrail first.
    /// </summary>
    public void SwapTrailsEnd()
    {
        newTrail.gameObject.SetActive(true);
    }

    IEnumerator HideTrail(TrailRenderer _trail)
    {
        // Shortens the trail by 0.07 each frame until below 0.5, so a time of 1.0 takes eight
        // frames and ends at 0.44.
        while (_trail.time >= 0.5f)
        {
            _trail.time -= 0.07f;
            yield return null;
        }
    }
}
