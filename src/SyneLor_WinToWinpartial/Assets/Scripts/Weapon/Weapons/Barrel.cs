/*
 * Runs a rocket barrel that grabs a ragdoll part with a HingeJoint2D, flies, and explodes on a
 * near wall or after a timer. In normal mode it flies along its holder's direction and zig-zags
 * across that axis; after exploding it is reset back onto the holder. In hand mode it is launched
 * by Go, steered toward the mouse, explodes on its own timer and then destroys its holder. The
 * static BARRELS_IN_FLIGHT counts barrels in flight across all instances. PlayMode or SetRagdoll
 * must supply m_ragdoll before any trigger or explosion, because both use it without a check.
 */
using System.Collections.Generic;
using UnityEngine;

public class Barrel : MonoBehaviour {
    /// <summary>
    /// Shared by all barrels: it rises once when Go first sets m_inFlight and falls once in Boom or
    /// OnDestroy, so each barrel counts at most once.
    /// </summary>
    public static int BARRELS_IN_FLIGHT = 0;

    [Space(10)]
    public int m_speed;
    /// <summary>
    /// Direction index: 0, 1, 2 and 3 rotate the barrel to 0, 90, 180 and 270 degrees in
    /// ChangeDirection, and the direction setter turns any value above 3 into 0.
    /// </summary>
    [Range(0, 3)]
    private int m_direction;
    /// <summary>
    /// Largest sideways drift from m_basePos, in world units, before FixedUpdate reverses the
    /// sideways velocity.
    /// </summary>
    const float MAX_Y_OFFSET = 0.2f;

    [Space(10)]
    public GameObject m_prefExplosion180;
    public GameObject m_prefExplosion360;
    public GameObject m_prefTail;
    private GameObject m_tail;

    private Vector2 m_directionVector = Vector2.right;
    /// <summary>
    /// Sideways speed added at launch in normal mode to make the zig-zag.
    /// </summary>
    private float m_speedY = 0.5f;

    private Vector2 m_startPosition = new Vector2();

    private HingeJoint2D m_joint;
    private Rigidbody2D m_barrelRigidbody;
    private Animator m_rocketAnim;
    private Animator m_baseAnim;

    private bool m_isAmmoEmpty;
    private Ragdoll m_ragdoll;

    /// <summary>
    /// Seconds of attachment, or of active hand flight, before UpdateBoom explodes the barrel.
    /// </summary>
    private float m_timeToBoom = 10;
    private float m_currentTimeToBoom;
    /// <summary>
    /// Records that PutOnFront raised sprite sorting by 30, so ResetRocet lowers it only once.
    /// </summary>
    private bool m_needChangeOrderInLayerBack = false;
    private GameObject m_partOnRocket;

    private bool m_handBarrel = false;

    public float m_angleSpeed = 8;

    private bool m_inited = false;

    private bool m_inFlight = false;

    private GameObject m_fireSensor;

    private ParticleSystem m_explosionPartSystem;
    private GameObject m_explosion;

    private Vector3 m_basePos;


    void Start () {
        Init();
    }

    public void Init()
    {
        if (!m_inited)
        {
            m_inited = true;

            m_handBarrel = GameMode.IsHandMode();
            if (m_handBarrel)
            {
                // A hand barrel's box collider stays off until Go launches it.
                GetComponent<BoxCollider2D>().enabled = false;
            }

            m_joint = gameObject.GetComponent<HingeJoint2D>();
            m_joint.enabled = false;

            m_barrelRigidbody = gameObject.GetComponent<Rigidbody2D>();

            m_rocketAnim = transform.Find("rocket_rocket_holder").Find("rocket_animation_holder").gameObject.GetComponent<Animator>();
            // The base animator and the fire sensor are reached through the parent, so the barrel
            // must sit under its holder object.
            m_baseAnim = transform.parent.gameObject.transform.Find("base").Find("rocket_base_holder").Find("rocket_base_animation").GetComponent<Animator>();
            m_tail = transform.Find("rocket_tail").gameObject;
            m_tail.SetActive(false);

            m_fireSensor = transform.parent.Find("fire_sensor").gameObject;
            m_fireSensor.SetActive(false);
        }
    }
	
	void Update () {

        if (Game.state == "build")
        {
            return;
        }
        
        UpdateExplosion();
        UpdateBoom();

        if (m_handBarrel && m_inFlight)
        {
            // Steering: the angle between the current velocity and the direction to the mouse.
            // Above m_angleSpeed the turn is capped at m_angleSpeed * deltaTime * 60 degrees,
            // which is 8 degrees at 60 fps with the default value. A smaller angle is turned in
            // one step.
            Vector3 mouse = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 dir = mouse - transform.position;

            float angle = HandyFunctions.AngleBetweenVector(m_barrelRigidbody.velocity, dir);

            float angle2 = angle;
            if (Mathf.Abs(angle) > m_angleSpeed)
            {
                angle2 = Mathf.Sign(angle) * m_angleSpeed * Time.deltaTime * 60;
            }

            m_barrelRigidbody.velocity = Quaternion.Euler(0, 0, angle2) * m_barrelRigidbody.velocity;
            // Keeps the speed from falling below m_speed after the turn; the sprite is then
            // aligned with the velocity.
            if (m_barrelRigidbody.velocity.magnitude < m_speed)
            {
                m_barrelRigidbody.velocity = m_barrelRigidbody.velocity.normalized * m_speed;
            }
            float angle2D = HandyFunctions.AngleBetweenVector(new Vector2(1, 0), m_barrelRigidbody.velocity);
            transform.eulerAngles = new Vector3(0, 0, angle2D);
        }
    }

    void FixedUpdate () {
        if (Game.state == "build")
        {
            return;
        }
        // Keeps the fire sensor at a fixed point behind the barrel, facing the same way.
        m_fireSensor.transform.position = transform.TransformPoint(new Vector3(-2.64f, 0, 0));
        m_fireSensor.transform.eulerAngles = transform.eulerAngles;

        if (!m_handBarrel)
        {
            // Horizontal directions (0 and 2) measure drift on y and vertical ones on x. Example:
            // base y 1.0 and barrel y 1.25 give 0.25 > 0.2, so y velocity is negated and the
            // barrel swings back.
            float difY = 0;
            if (m_direction == 0 || m_direction == 2)
            {
                difY = m_barrelRigidbody.position.y - m_basePos.y;
            }
            else
            {
                difY = m_barrelRigidbody.position.x - m_basePos.x;
            }
            if (Mathf.Abs(difY) > MAX_Y_OFFSET)
            {
                Vector2 vel = m_barrelRigidbody.velocity;
                if (m_direction == 0 || m_direction == 2)
                {
                    vel.y *= -1;
                }
                else
                {
                    vel.x *= -1;
                }
                m_barrelRigidbody.velocity = vel;
            }
        }
        // Wall rays are cast only while the barrel moves.
        if (m_barrelRigidbody.velocity.magnitude > 0)
        {
            UpdateRayCast();
        }

        // Runs on each physics step while the attached part is dead.
        if (m_joint.connectedBody && m_joint.connectedBody.GetComponent<RagdollPart>().isDead)
        {
            Achievement49.Progress();
        }
    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
        if (Game.state == "build")
        {
            return;
        }
        // Only a live Player part can attach, only while the ragdoll is not hanging, and never
        // through an object tagged rocket_fire_sensor.
        if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead && !m_ragdoll.isHanging && gameObject.tag != "rocket_fire_sensor")
        {
            if (m_isAmmoEmpty)
            {
                return;
            }

            if (m_joint.connectedBody != null)
            {
                //если уже прикреплено то выходим
                return;
            }

            // Attaching freezes the part's rotation; Boom lifts that constraint again.
            if (!m_joint.enabled)
            {
                m_partOnRocket = _collider.gameObject;
                m_joint.connectedBody = m_partOnRocket.GetComponent<Rigidbody2D>();
                m_joint.enabled = true;
                _collider.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;

                m_ragdoll.isOnRocket = true;
                m_ragdoll.rocket = gameObject;
                // Box-type parts attach without being registered as held by the ragdoll.
                if (!_collider.GetComponent<RagdollPart>().IsBoxPartType())
                {
                    if (GameMode.IsHandMode() && !m_ragdoll.HaveCollisionWithWalls())
                    {
                        Achievement296.Progress();
                    }
                    m_ragdoll.AddHoldingWeapon(transform.GetComponentInParent<BarrelHolder>());
                }
                SoundManager.PlayHookAttach(0.8f);
            }

            // A normal barrel ignites on contact; a hand barrel is already moving from Go.
            if (!m_handBarrel)
            {
                StartEngine();
            }
        }
    }

    public void StartEngine()
    {
        m_rocketAnim.SetTrigger("start");
        if (m_tail != null)
        {
            m_tail.SetActive(true);
            m_tail.transform.Find("Particle System").GetComponent<ParticleSystem>().Play();
            m_tail.transform.Find("Particle System").GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = true;
        }

        BarrelHolder barrelHolder = transform.parent.gameObject.GetComponent<BarrelHolder>();
        barrelHolder.PlayStartRocket();

    }

    /// <summary>
    /// Casts three parallel rays, 10 units long along m_directionVector, from local offsets -0.5, 0
    /// and 0.5 across the barrel, so walls just off the centre line are caught too.
    /// </summary>
    void UpdateRayCast()
    {
        RaycastHit2D[] raycastHits2D = null;
        List<RaycastHit2D> m_list = new List<RaycastHit2D>();

        Vector3 pos = m_barrelRigidbody.position;
        pos = gameObject.transform.TransformPoint(new Vector3(0, -0.5f, 0));
        raycastHits2D = Physics2D.RaycastAll(pos, m_directionVector, 10.0f);
        for (int i = 0; i < raycastHits2D.Length; i++)
        {
            m_list.Add(raycastHits2D[i]);
        }

        pos = gameObject.transform.TransformPoint(new Vector3(0, 0, 0));
        raycastHits2D = Physics2D.RaycastAll(pos, m_directionVector, 10.0f);
        for (int i = 0; i < raycastHits2D.Length; i++)
        {
            m_list.Add(raycastHits2D[i]);
        }

        pos = gameObject.transform.TransformPoint(new Vector3(0, 0.5f, 0));
        raycastHits2D = Physics2D.RaycastAll(pos, m_directionVector, 10.0f);
        for (int i = 0; i < raycastHits2D.Length; i++)
        {
            m_list.Add(raycastHits2D[i]);
        }

        CheckCollisionWithWall(m_list.ToArray());
        m_list.Clear();
        m_list = null;

    }

    /// <summary>
    /// The first wall hit closer than 0.75 explodes the barrel. Hits are checked in ray order, not
    /// by distance. A qualifying wall named block(Clone) ends the check with no explosion, even if
    /// later hits qualify.
    /// </summary>
    void CheckCollisionWithWall(RaycastHit2D[] _array)
    {
        float minDis = 0.75f;
        for (int i = 0; i < _array.Length; i++)
        {
            if (_array[i].collider.gameObject.tag == "walls" && _array[i].distance < minDis)
            {
                if (_array[i].collider.gameObject.name == "block(Clone)")
                {
                    return;
                }

                // In hand mode the explosion's direction index comes from matching the hit
                // collider's offset against fixed values; if nothing matches, the old index stays.
                if (m_handBarrel)
                {
                    Collider2D col = _array[i].collider;
                    if (col.offset.x == 11.35f)
                    {
                        direction = 0;
                    }
                    if (col.offset.y == 5.8f)
                    {
                        direction = 1;
                    }else
                    if (col.offset.x == -11.35f)
                    {
                        direction = 2;
                    }else
                    if (col.offset.y == -6.3f)
                    {
                        direction = 3;
                    }
                }
                Boom(false, _array[i].point);
                return;
            }
        }
    }

    /// <summary>
    /// A normal barrel with nothing attached does not explode. The flight flag is cleared first, so
    /// the OnDestroy that follows the hand-mode Destroy below does not count this barrel a second
    /// time.
    /// </summary>
    void Boom(bool _isBlock, Vector2 _pos)
    {
        if (m_joint.connectedBody == null && !m_handBarrel)
        {
            return;
        }

        if (m_inFlight)
        {
            m_inFlight = false;
            BARRELS_IN_FLIGHT--;
        }

        m_currentTimeToBoom = 0;

        m_fireSensor.SetActive(false);

        m_ragdoll.RemoveHoldingWeapon(transform.GetComponentInParent<BarrelHolder>());
        m_ragdoll.isOnRocket = false;
        m_ragdoll.rocket = null;

        if (GameMode.IsHandMode())
        {
            Achievement277.Reset();
        }

        if (m_joint.connectedBody != null)
        {
            transform.parent.gameObject.GetComponent<BarrelHolder>().Boom(m_joint.connectedBody.GetComponent<RagdollPart>(), 0);
            m_joint.connectedBody.constraints = RigidbodyConstraints2D.None;
            m_joint.connectedBody = null;
            m_joint.enabled = false;
            m_partOnRocket = null;
        }
        else
        {
            transform.parent.gameObject.GetComponent<BarrelHolder>().Boom(null, 0);
        }

        m_barrelRigidbody.velocity = new Vector2(0, 0);

        CreateExplosion(_isBlock, _pos);
        
        if (m_handBarrel)
        {
            Destroy(transform.parent.gameObject);
            // When the last hand barrel lands, the weapon formation is re-enabled if it has
            // objects; otherwise the current hand weapon is shown again. The price display is
            // shown in both cases.
            if (BARRELS_IN_FLIGHT == 0)
            {
                HM_WeaponFormation weaponFormation = GameObject.Find("HM_WeaponFormation").GetComponent<HM_WeaponFormation>();
                if (weaponFormation.AnyObjs())
                {
                    weaponFormation.ActivateAllObj();
                }
                else if (HM_WeaponCreater.instance.currentWeapon != null && !HM_WeaponCreater.instance.currentWeapon.activeSelf)
                {
                    HM_WeaponCreater.instance.currentWeapon.SetActive(true);
                }
                HM_WeaponPrice.instance.Show();
            }
        }
        else
        {
            // Slow reset: plays the queue animations and keeps the empty-ammo state.
            ResetRocet(false);
        }
    }

    /// <summary>
    /// The timer passes true and uses the 360-degree effect; wall hits use the 180-degree one. Each
    /// effect goes back to its pool after its particle duration.
    /// </summary>
    private void CreateExplosion(bool _isBlock, Vector3 _pos)
    {
        if (_isBlock)
        {
            m_explosion = PoolManager.instance.rocketBig360Pool.GetObject();
            PoolManager.instance.ReturnToPool(PoolManager.instance.rocketBig360Pool, m_explosion, m_explosion.GetComponent<ParticleSystem>().main.duration);
        }
        else
        {
            m_explosion = PoolManager.instance.rocketBig180Pool.GetObject();
            PoolManager.instance.ReturnToPool(PoolManager.instance.rocketBig180Pool, m_explosion, m_explosion.GetComponent<ParticleSystem>().main.duration);
        }

        if (m_ragdoll.isDead())
        {
            Functions.ChangeLayer(m_explosion, "fatality");
        }

        _pos.z = 0;
        m_explosion.transform.position = _pos;
        // Turns the effect by direction * 90 + 90 degrees; with direction 1 that adds 180.
        m_explosion.transform.eulerAngles = new Vector3(m_explosion.transform.eulerAngles.x, m_explosion.transform.eulerAngles.y, m_explosion.transform.eulerAngles.z + direction * 90 + 90);

        if (m_explosionPartSystem != null)
        {
            m_explosionPartSystem = null;
        }
        m_explosionPartSystem = m_explosion.GetComponent<ParticleSystem>();
    }

    private void UpdateExplosion()
    {
        // Drops the reference once the effect is 95% through its duration.
        if (m_explosionPartSystem && m_explosionPartSystem.time >= m_explosionPartSystem.duration * 0.95f)
        {
            m_explosionPartSystem = null;
        }
    }

    public void ResetRocet(bool _isFast = true)
    {
        BarrelHolder barrelHolder = transform.parent.gameObject.GetComponent<BarrelHolder>();
        // Takes direction from the holder. ChangeDirection calls Go(false), which in play state
        // marks the barrel in flight and sets a velocity that is zeroed below.
        ChangeDirection(barrelHolder.m_directionVector, barrelHolder.m_direction);

        if (m_isAmmoEmpty)
        {
            transform.Find("rocket_rocket_holder").gameObject.SetActive(false);
        }

        // Puts the barrel back at a fixed offset in the holder's local space.
        m_barrelRigidbody.position = barrelHolder.transform.TransformPoint(new Vector3(.75f, -.75f, 0));
        m_barrelRigidbody.velocity = Vector2.zero;
        m_joint.connectedBody = null;
        m_joint.enabled = false;

        if (m_tail)
        {
            m_tail.transform.Find("Particle System").GetComponent<ParticleSystem>().Stop();
            m_tail.transform.Find("Particle System").GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = false;
        }


        // A fast reset refills the barrel and plays the appear animation; a slow one queues a new
        // rocket and leaves m_isAmmoEmpty as it was.
        if (!_isFast)
        {
            m_rocketAnim.Play("rocket_in_queue");
            m_baseAnim.Play("rocket_base_take_new");
        }
        else
        {
            m_rocketAnim.Play("rocket_appear");
            m_isAmmoEmpty = false;
        }
        

        if (m_needChangeOrderInLayerBack)
        {
            ChangeOrderInLayer(gameObject, -30);
        }
        m_needChangeOrderInLayerBack = false;
    }

    public void SetStartPosition()
    {
        m_startPosition = new Vector2(transform.position.x, transform.position.y);
    }

    public void Go(bool enableFire)
    {
        // Does nothing outside play state.
        if (Game.state != "play")
        {
            return;
        }

        if (!m_inFlight)
        {
            m_inFlight = true;
            BARRELS_IN_FLIGHT++;
        }

        if (enableFire)
        {
            m_fireSensor.SetActive(true);
        }
        // Records the launch point that the FixedUpdate zig-zag measures from.
        m_basePos = m_barrelRigidbody.position;
        if (m_handBarrel)
        {
            GetComponent<BoxCollider2D>().enabled = true;
            // A hand barrel flies along its current facing, its local +x axis.
            m_directionVector = transform.TransformVector(new Vector3(1, 0));
        }
        Vector2 velocity = m_speed * m_directionVector;
        // Normal mode adds m_speedY on the other axis: m_speed 10 with direction (1,0) gives (10,
        // 0.5), and direction (0,1) gives (0.5, 10).
        if (!m_handBarrel)
        {
            if (velocity.x == 0)
            {
                velocity.x = m_speedY;
            }
            else
            {
                velocity.y = m_speedY;
            }
        }
        m_barrelRigidbody.velocity = velocity;
        PutOnFront();
    }

    public void PutOnFront()
    {
        if (!m_needChangeOrderInLayerBack)
        {
            ChangeOrderInLayer(gameObject, 30);
            m_needChangeOrderInLayerBack = true;
        }
    }

    /// <summary>
    /// Shifts sortingOrder by _val on every descendant that has a SpriteRenderer and no
    /// ParticleSystem, recursively. The root object is not changed.
    /// </summary>
    void ChangeOrderInLayer(GameObject _parent, int _val)
    {
        int count = _parent.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject child = _parent.transform.GetChild(i).gameObject;

            if (child.GetComponent<ParticleSystem>() == null && child.GetComponent<SpriteRenderer>() != null)
            {
                SpriteRenderer spriteRenderer = child.GetComponent<SpriteRenderer>();
                spriteRenderer.sortingOrder = spriteRenderer.sortingOrder + _val;
            }

            ChangeOrderInLayer(child, _val);
        }
    }

    public void PlayMode()
    {
        // Finds the ragdoll by object name each time play mode starts.
        m_ragdoll = GameObject.Find("ragdoll").GetComponent<Ragdoll>();
    }

    public void OnDestroy()
    {
        if (m_inFlight)
        {
            BARRELS_IN_FLIGHT--;
        }
    }

    //Когда режим перключается на строительство
    public void BuildMode()
    {
        // Build mode clears the timer, resets at once with full ammo and shows the rocket again.
        if (m_tail)
        {
            m_tail.SetActive(false);
        }
        
        m_barrelRigidbody.velocity = Vector2.zero;
        m_currentTimeToBoom = 0;
        ResetRocet(true);
        transform.Find("rocket_rocket_holder").gameObject.SetActive(true);
    }

    public int direction
    {
        get { return m_direction; }

        set
        {
            m_direction = value;
            if (m_direction > 3)
            {
                m_direction = 0;
            }
        }
    }

    public Vector2 directionVector
    {
        get { return m_directionVector; }

        set { m_directionVector = value; }
    }

    public void ChangeDirection(Vector2 _direction, int _directonType)
    {
        m_directionVector = _direction;
        // Go runs before m_direction is updated and does nothing outside play state. Direction
        // types outside 0 to 3 leave the rotation unchanged.
        Go(false);
        m_direction = _directonType;
        switch (_directonType)
        {
            case 0:
                gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 1:
                gameObject.transform.eulerAngles = new Vector3(0, 0, 90);
                break;
            case 2:
                gameObject.transform.eulerAngles = new Vector3(0, 0, 180);
                break;
            case 3:
                gameObject.transform.eulerAngles = new Vector3(0, 0, 270);
                break;
        }
    }

    void UpdateBoom()
    {
        // The timer runs while a part is attached, or always for a hand barrel whose HM_Barrel is
        // active. After m_timeToBoom seconds it explodes with the 360-degree effect at the
        // barrel's position.
        if (m_joint.connectedBody != null || m_handBarrel)
        {
            if (m_handBarrel && !GetComponentInParent<HM_Barrel>().isActive)
            {
                return;
            }
            m_currentTimeToBoom += Time.deltaTime;
            if (m_currentTimeToBoom >= m_timeToBoom)
            {
                Boom(true, transform.position);
                m_currentTimeToBoom = 0;
            }
        }
    }


    public bool ammoEmpty
    {
        get { return m_isAmmoEmpty; }

        set
        {
            m_isAmmoEmpty = value;
        }
    }

    public GameObject connectedPart
    {
        get { return m_partOnRocket; }
    }

    public void SetRagdoll(Ragdoll rgd)
    {
        m_ragdoll = rgd;
    }
}
