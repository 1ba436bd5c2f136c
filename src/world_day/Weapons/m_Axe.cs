/*
 * Implements a single spinning axe driven by m_AxeHolder, which configures it through Init instead
 * of relying on Start. In play mode the kinematic body spins at a constant rate. Each DealDamage
 * hit scales damage by impact magnitude and updates the progress circle, and when ammo reaches
 * zero Break makes the body dynamic so it falls. While broken and loose, UpdateMask keeps turning
 * the spike mask toward the nearest arena edge, until ConnectToWall freezes the body and shows a
 * crack. Init and OnDestroy raise and lower MaskManager.needMask as a pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class m_Axe : BaseWeapon
{
    private Rigidbody2D m_body;

    private GameObject m_weight;

    private CircleProgressor m_progressor;

    private bool m_connectedToWall;
    private bool m_broken;

    private DecalManager m_decalManager;
    private Transform m_maskHelper;
    private Transform m_mask;
    private Vector2 m_dirToClosestWall = new Vector2();
    private GameObject m_wallBreak;

    private bool m_isInTeleport = false;
    private GameObject m_trail0;
    private GameObject m_trail1;

    private GameObject m_targetTeleport = null;

    private bool m_ignoreWalls = false;

    [SerializeField]
    private List<Sprite> m_wallBreakSprites = new List<Sprite>();

    private List<mAxeBlade> m_axeBlades = new List<mAxeBlade>();

    private bool m_weightVisible = true;

    /// <summary>
    /// Edge distances used by UpdateMask. The side walls lie at x = ±SIZE_X and the floor and
    /// ceiling at y = ±SIZE_Y.
    /// </summary>
    private const float SIZE_Y = 4.4f;
    private const float SIZE_X = 9.35f;

    private float m_direction = 1;

    private float totalMags = 0;
    private float totalMagn = 0;

    public m_Axe()
    {

    }
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Stores the holder's stats before calling base.Start, and caches children, trails and
    /// progressor. The trails start without emitting.
    /// </summary>
    public void Init(float damage, int maxAmmo, float attackDelay, float rotationSpeed, float initRotation, CircleProgressor progressor)
    {
        m_needFollowRagdollParts = false;
        m_damage = damage;
        m_maxAmmo = maxAmmo;
        m_attackDelay = attackDelay;
        m_rotationSpeed = rotationSpeed;

        m_body = GetComponent<Rigidbody2D>();
        m_weight = transform.Find("axe_weight").gameObject;

        // Gravity matters only once Break switches the body to dynamic.
        m_body.gravityScale = 1.5f;

        m_axeBlades.Add(transform.Find("blade_1").GetComponent<mAxeBlade>());
        m_axeBlades.Add(transform.Find("blade_2").GetComponent<mAxeBlade>());

        base.Start();

        SetInitRotation(initRotation);

        m_weight.SetActive(m_weightVisible);

        // The grid element is looked up on the grandparent, which is the holder's object.
        m_gridElement = transform.parent.parent.GetComponent<GridElement>();

        m_progressor = progressor;
        m_progressor.SetVals(m_maxAmmo, m_maxAmmo);
        

        m_progressorLayer = "WeaponsDungeonBack";

        m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        m_maskHelper = transform.Find("mask_helper");
        m_mask = transform.Find("maskSpikes");

        m_wallBreak = transform.Find("maskSpikes/wall_break").gameObject;
        m_wallBreak.SetActive(false);

        m_trail0 = transform.Find("m_axe_trail0").gameObject;
        m_trail1 = transform.Find("m_axe_trail1").gameObject;

        m_trail0.SetActive(true);
        m_trail1.SetActive(false);

        m_trail0.GetComponent<TrailRenderer>().emitting = false;
        m_trail1.GetComponent<TrailRenderer>().emitting = false;

        MaskManager.needMask++;
    }

    public override void BuildingMode()
    {
        m_trail0.GetComponent<TrailRenderer>().emitting = false;
        m_trail1.GetComponent<TrailRenderer>().emitting = false;

        // Restores the initial pose, makes the body kinematic and stationary, re-arms the blades
        // and refills the progress circle. It also removes any hinge joint, clears the broken,
        // wall and teleport state, and moves the sprites back to the back sorting layer.
        ChangeState(S_IDLE_BUILDING_MODE);
        m_body.angularVelocity = 0;
        transform.localPosition = new Vector3(0, 0, 0);
        transform.eulerAngles = new Vector3(0, 0, m_initRotation);
        m_body.simulated = true;
        m_body.bodyType = RigidbodyType2D.Kinematic;
        m_body.angularVelocity = 0;
        m_body.velocity = new Vector2(0, 0);

        m_weight.SetActive(m_weightVisible);

        foreach (mAxeBlade blade in m_axeBlades)
        {
            blade.BuildingMode();
        }

        m_progressor.SetVals(m_maxAmmo, m_maxAmmo);

        m_connectedToWall = false;

        Destroy(GetComponent<HingeJoint2D>());

        m_broken = false;

        m_wallBreak.SetActive(false);

        ResetTeleportation();

        SetLayer("WeaponsDungeonBack");
    }

    public override void PlayMode()
    {
        m_trail0.GetComponent<TrailRenderer>().emitting = true;
        m_trail1.GetComponent<TrailRenderer>().emitting = true;

        ChangeState(S_INIT);
        // A kinematic body keeps this angular velocity, so the axe turns at a fixed rate in the
        // direction the holder set.
        m_body.angularVelocity = m_rotationSpeed * m_direction;

        foreach (mAxeBlade blade in m_axeBlades)
        {
            blade.PlayMode();
        }
    }

    public void Break()
    {
        if (!m_broken)
        {
            m_broken = true;
            m_body.bodyType = RigidbodyType2D.Dynamic;
            m_weight.SetActive(false);
            // A broken axe gets 3 ammo, so it can still hit while falling. Its progress circle is
            // no longer updated.
            m_ammo = 3;
            SetLayer("WeaponsDungeonFront");
        }
    }

    public void DealDamage(RagdollPart part, float magnitude)
    {
        float regularDamage = m_damage;

        // The damage multiplier is magnitude/17. For example, with damage 10, a magnitude of 34
        // deals 20 and a magnitude of 8.5 deals 5. totalMagn and totalMags keep a running average
        // that is used only by the log line.
        float mult = magnitude / 17;

        totalMagn += mult;
        totalMags++;

        m_damage *= mult;

        Debug.Log("mult: " + mult + " avarage: " + totalMagn / totalMags);

        Attack(part, 0);

        m_damage = regularDamage;

        ChangeState(S_AIM);
        WeaponSound.PlayAxeHit(_audioSource, 1f);

        if (!m_broken)
        {
            m_progressor.SetVals(m_ammo, m_maxAmmo);
        }

        // Checks for exactly zero, so Break triggers on the hit that empties the ammo.
        if (m_ammo == 0)
        {
            Break();
        }

        // The axe's local +x axis in world space is used as the blood spray direction.
        Vector3 localVel = m_body.transform.TransformVector(new Vector3(1, 0, 0));

        m_decalManager.SpawnAllBlood(part, part.transform.position, localVel, 1);
    }

    public void ConnectToWall(Vector3 pos)
    {
        // Runs once per connection. It stops simulation so the axe stays where it hit, aims the
        // mask one last time, and shows a random crack sprite.
        if (!m_connectedToWall)
        {
            SetLayer("WeaponsDungeonBack");
            m_connectedToWall = true;

            Vector2 hitPos = (Vector2)m_body.transform.InverseTransformPoint(pos);

            m_body.simulated = false;
            m_body.angularVelocity = 0;
            m_body.velocity = new Vector2(0, 0);

            UpdateMask();

            m_wallBreak.SetActive(true);
            m_wallBreak.GetComponent<SpriteRenderer>().sprite = m_wallBreakSprites[UnityEngine.Random.Range(0, m_wallBreakSprites.Count)];

            WeaponSound.PlayAxeHitWall(_audioSource, 0.3f);
        }
    }

    private void SetLayer(string layer)
    {
        // Applies the sorting layer to every SpriteRenderer under the body, including the blades
        // and the weight.
        List<SpriteRenderer> renderers = new List<SpriteRenderer>(m_body.GetComponentsInChildren<SpriteRenderer>());
        renderers.ForEach(x => x.sortingLayerName = layer);
    }

    public void SetWeightVisible(bool flag)
    {
        m_weightVisible = flag;

        // Looks the weight up again, so this works even when called before Init has cached it.
        m_weight = transform.Find("axe_weight").gameObject;
        m_weight.SetActive(m_weightVisible);
    }

    /// <summary>
    /// Returns the signed angle from vec1 to vec2, where the sign comes from vec1's left
    /// perpendicular. From (1,0) to (0,1) the result is +90; from (1,0) to (0,-1) it is -90.
    /// </summary>
    private float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 perp = new Vector2(-vec1.y, vec1.x);

        float sign = Vector2.Dot(perp, vec2) < 0 ? -1 : 1;

        return Vector2.Angle(vec1, vec2) * sign;
    }


    private void OnDestroy()
    {
        if (MaskManager.needMask > 0)
            MaskManager.needMask--;
    }

    protected override void Update()
    {
        base.Update();

        // A broken axe that has not yet stuck re-aims its mask every frame as it falls.
        if (m_broken)
        {
            if (!m_connectedToWall)
            {
                UpdateMask();
            }
        }
    }

    private void UpdateMask()
    {
        // These hold the distance to the side walls and to the floor or ceiling, and the nearer
        // pair is chosen. A helper at (8,1) gives 1.35 against 3.4, so the right wall (1,0) is
        // picked. Ties go to the vertical branch, and a coordinate of exactly zero keeps the
        // previous direction.
        float height = SIZE_X - Mathf.Abs(m_maskHelper.position.x);
        float width = SIZE_Y - Mathf.Abs(m_maskHelper.position.y);

        if (height < width)
        {
            if (m_maskHelper.position.x > 0)
            {
                m_dirToClosestWall = new Vector2(1, 0);
                m_wallBreak.transform.localPosition = new Vector3(0.28f, 0, 0);
            }
            else if (m_maskHelper.position.x < 0)
            {
                m_dirToClosestWall = new Vector2(-1, 0);
                m_wallBreak.transform.localPosition = new Vector3(0.3f, 0, 0);
            }
        }
        else
        {
            if (m_maskHelper.position.y > 0)
            {
                m_dirToClosestWall = new Vector2(0, 1);
                m_wallBreak.transform.localPosition = new Vector3(0.3f, 0, 0);
            }
            else if (m_maskHelper.position.y < 0)
            {
                m_dirToClosestWall = new Vector2(0, -1);
                m_wallBreak.transform.localPosition = new Vector3(0.28f, 0, 0);
            }
        }

        // Takes the mask's x axis in its own local frame, flips y, and rotates the mask by the
        // signed angle to the chosen wall direction. It then asks MaskManager, if present, to
        // rebuild the mask.
        Vector3 localV = m_mask.InverseTransformVector(new Vector3(1, 0));
        localV.y *= -1;

        float res = AngleBetweenVector2(localV, m_dirToClosestWall);

        m_mask.Rotate(new Vector3(0, 0, 1), res);

        if (GameObject.Find("MaskManager") != null)
        {
            MaskManager manager = GameObject.Find("MaskManager").GetComponent<MaskManager>();
            manager.NeedGenerateMask();
        }
    }

    public float direction
    {
        get { return m_direction; }
        set { m_direction = value; }
    }

    public void ChangeTrail()
    {
        // Swaps which of the two trail objects is active.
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

    public bool broken
    {
        get { return m_broken; }
    }

    public void ResetTeleportation()
    {
        m_targetTeleport = null;
        m_ignoreWalls = false;
        isInTeleport = false;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (m_broken)
        {
            // The achievement completes only when a broken axe is still loose while gravity points
            // somewhere other than down.
            if (GravityManager.instance.GetGravityDirection() != GravityDirection.DOWN && !m_connectedToWall)
            {
                Achievement135.Complete();
            }
        }
    }

    public bool isInTeleport
    {
        get { return m_isInTeleport; }
        set { m_isInTeleport = value; }
    }

    public GameObject targetTeleport
    {
        get { return m_targetTeleport; }
        set { m_targetTeleport = value; }
    }

    public bool ignoreWalls
    {
        get { return m_ignoreWalls; }
        set { m_ignoreWalls = value; }
    }
}
