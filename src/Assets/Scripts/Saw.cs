/*
 * Path-moving saw whose physics child spins during play mode and whose display depends on its grid
 * placement. Placements 0 and 5 show the spinning art with a centre progress ring, while 1 to 4
 * show a rotated building-mode sprite with a wall ring and a floor hole. Init wires the children
 * once, and OnPlacementChanged re-lays the visuals whenever GridElement reports a new placement.
 * The play and building resets swap art, freeze or spin the body and refresh the rings. The sign
 * of the rotation speed doubles as direction: a negative speed means clockwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Saw.
/// </summary>
public class Saw : MovableByPath
{
    private SawPhysics      m_physics;
    [Space(20)]
    [SerializeField]
    private GameObject      m_artObj;
    [SerializeField]
    private GameObject      m_mask;
    [SerializeField]
    private GameObject      m_floorHole;
    private Animator        m_anim;
    private Animator        m_dirrectionArrowAnim;
    private SpriteRenderer  m_dirrectionSprite;
    private bool            m_inited;

    public bool             m_dungeonSaw;

    Vector3                 m_maskDefPos = Vector3.zero;
    Vector3                 m_artDefPos = Vector3.zero;

    Transform               m_noRotation;
    bool                    m_inPathPreview = false;

    Vector3                 m_indicatorInitialPos;

    GameObject              m_buildingMode;
    GameObject              m_rotationObj;
    MaskManager             m_maskManger;

    CircleProgressor        m_centerProgressor;
    CircleProgressor        m_wallProgressor;

    /// <summary>
    /// Chooses the dungeon or lab outline set, then shows its centre outline only for placement 5
    /// and the wall outline for every other value, including 0.
    /// </summary>
    void ConfigOutline(int placement)
    {
        GameObject place = null;

        if(isDungeon)
        {
            place = m_objForOutline.transform.Find("dungeon").gameObject;
        }
        else
        {
            place = m_objForOutline.transform.Find("lab").gameObject;
        }
    
        if(placement == 5)
        {
            place.transform.Find("center").gameObject.SetActive(true);
            place.transform.Find("wall").gameObject.SetActive(false);
        }
        else
        {
            place.transform.Find("center").gameObject.SetActive(false);
            place.transform.Find("wall").gameObject.SetActive(true);
        }
    }

    void OnPlacementChanged(int newPlacement)
    {
        Debug.Log(newPlacement);

        // +1 when clockwise and -1 otherwise; used as the building sprite's y scale so that it
        // mirrors with the spin direction.
        int clocwise             = Clockwise() ? 1 : -1;
        Vector3 defPos           = m_artDefPos;
        Vector3 defMaskPos       = m_maskDefPos;
        // The wall ring and floor hole are the defaults. Only the 0 and 5 branch switches to the
        // centre ring and hides the hole, and placements outside 0 to 5 keep these defaults.
        m_progressor             = m_wallProgressor;
        m_floorHole.transform.localPosition = new Vector3(0.4f, -0.4f, 0);
        m_floorHole.SetActive(true);
        // Building sprite angle per placement: 0 for 3 (mirrored on x), 180 for 2, 270 for 1 and
        // 90 for 4.
        switch (newPlacement)
        {
            case 5:
            case 0:
                {
                    m_dirrectionArrowAnim.SetBool("clockwise", Clockwise());
                    m_rigidbody.transform.localScale = new Vector3(1, 1, 1);
                    m_objForOutline.transform.localScale = new Vector3(Clockwise() ? 1 : -1, 1, 1);
                    m_rotationObj.transform.eulerAngles = new Vector3(0, 0, 0);
                    m_buildingMode.SetActive(false);
                    m_artObj.SetActive(true);
                    m_progressor = m_centerProgressor;
                    m_progressor.transform.localEulerAngles = Vector3.zero;
                    m_floorHole.SetActive(false);
                }
                break;

            case 3:
                {
                    // Placement 3 mirrors the body on x, so the arrow bool and the outline scale
                    // are inverted to keep the shown direction matching the spin.
                    m_dirrectionArrowAnim.SetBool("clockwise", !Clockwise());
                    m_rigidbody.transform.localScale = new Vector3(-1, 1, 1);
                    m_objForOutline.transform.localScale = new Vector3(Clockwise() ? -1 : 1, 1, 1);
                    m_rotationObj.transform.eulerAngles = new Vector3(0, 0, 0);
                    m_buildingMode.SetActive(true);
                    m_artObj.SetActive(false);
                    m_buildingMode.transform.eulerAngles = new Vector3(0, 0, 0);
                    m_buildingMode.transform.localScale = new Vector3(-1, clocwise, 1);
                }
                break;

            case 2:
                {
                    m_dirrectionArrowAnim.SetBool("clockwise", Clockwise());
                    m_rigidbody.transform.localScale = new Vector3(1, 1, 1);
                    m_objForOutline.transform.localScale = new Vector3(Clockwise() ? 1 : -1, 1, 1);
                    m_rotationObj.transform.eulerAngles = new Vector3(0, 0, 0);
                    m_buildingMode.SetActive(true);
                    m_artObj.SetActive(false);
                    m_buildingMode.transform.eulerAngles = new Vector3(0, 0, 180);
                    m_buildingMode.transform.localScale = new Vector3(1, clocwise, 1);
                }
                break;

            case 1:
                {
                    m_dirrectionArrowAnim.SetBool("clockwise", Clockwise());
                    m_rigidbody.transform.localScale = new Vector3(1, 1, 1);
                    m_objForOutline.transform.localScale = new Vector3(Clockwise() ? 1 : -1, 1, 1);
                    m_rotationObj.transform.eulerAngles = new Vector3(0, 0, 0);
                    m_buildingMode.SetActive(true);
                    m_artObj.SetActive(false);
                    m_buildingMode.transform.eulerAngles = new Vector3(0, 0, 270);
                    m_buildingMode.transform.localScale = new Vector3(1, clocwise, 1);
                    // Placement 1 also shifts art and mask 0.1 left, e.g. a default art x of 0.5
                    // becomes 0.4, and moves the floor hole to x 0.31.
                    m_floorHole.transform.localPosition = new Vector3(0.31f, -0.4f, 0);
                    defPos.x -= 0.1f;
                    defMaskPos.x -= 0.1f;

                }
                break;

            case 4:
                {
                    m_dirrectionArrowAnim.SetBool("clockwise", Clockwise());
                    m_rigidbody.transform.localScale = new Vector3(1, 1, 1);
                    m_objForOutline.transform.localScale = new Vector3(Clockwise() ? 1 : -1, 1, 1);
                    // Only placement 4 turns the rotation-direction arrow upside down.
                    m_rotationObj.transform.eulerAngles = new Vector3(0, 0, 180);
                    m_buildingMode.SetActive(true);
                    m_artObj.SetActive(false);
                    m_buildingMode.transform.eulerAngles = new Vector3(0, 0, 90);
                    m_buildingMode.transform.localScale = new Vector3(1, clocwise, 1);
                }
                break;
        }

        // Offsets start from the defaults captured in Init, so repeated placement changes never
        // accumulate the 0.1 shift.
        m_rigidbody.gameObject.transform.localPosition  = defPos;

        m_buildingMode.transform.localPosition          = defPos;
        m_mask.transform.localPosition                  = defMaskPos;
        m_objForOutline.transform.localPosition         = defPos;
        m_wallProgressor.transform.localPosition        = defPos;
        // Outline and ring visibility are refreshed last, after scales and positions are final.
        ConfigOutline(newPlacement);
        RotateOutline();
        ConfigProgressor();
    }

    public void SetProgressor()
    {
        m_progressor = transform.Find("physics/art/no_rotation/circle_progressor").GetComponent<CircleProgressor>();
    }

    protected override void Start()
    {
        Init();
    }

    //saw can be init before build mode
    public void Init()
    {
        // The guard lets Init run from Start, or earlier from outside, while setting up only once.
        if (!m_inited)
        {
            m_inited = true;
            base.Start();

            m_needFollowRagdollParts = false;
            m_centerProgressor = this.transform.Find("physics/art/no_rotation/circle_progressor").GetComponent<CircleProgressor>();
            m_wallProgressor = this.transform.Find("circle_progressor_wall").GetComponent<CircleProgressor>();
            m_maskManger = GameObject.Find("MaskManager").GetComponent<MaskManager>();
            m_rigidbody = transform.Find("physics").GetComponent<Rigidbody2D>();
            m_initRotation = transform.eulerAngles.z;
            m_physics = transform.Find("physics").GetComponent<SawPhysics>();
            m_physics.SetSaw(this);

            m_anim = transform.Find("physics").Find("art/art").GetComponent<Animator>();
            m_dirrectionSprite = transform.Find("rotation_direction/rotation_direction").GetComponent<SpriteRenderer>();
            m_dirrectionArrowAnim = transform.Find("rotation_direction/rotation_direction").GetComponent<Animator>();
            m_rotationObj = transform.Find("rotation_direction").gameObject;

            //physics init pos
            m_initPos = m_physics.transform.localPosition;
            // The centre ring is the first active progressor, and OnPlacementChanged may switch it
            // to the wall ring.
            SetProgressor();
            m_noRotation = transform.Find("physics/art/no_rotation");

            transform.Find("physics").GetComponent<SawPhysics>().Init(isDungeon);

            // The dungeon and lab art variants are mutually exclusive.
            transform.Find("physics/art/no_rotation/saw_base").gameObject.SetActive(!isDungeon);
            transform.Find("physics/art/no_rotation/saw_base_m").gameObject.SetActive(isDungeon);
            transform.Find("physics/art/art/blades").gameObject.SetActive(isDungeon);
            transform.Find("physics/art/art/saw").gameObject.SetActive(!isDungeon);



            m_buildingMode = transform.Find("buildingMode").gameObject;
            m_buildingMode.SetActive(false);
            m_buildingMode.transform.Find("dungeon").gameObject.SetActive(isDungeon);
            m_buildingMode.transform.Find("lab").gameObject.SetActive(!isDungeon);

            m_artObj.SetActive(true);

            if (isDungeon)
            {
                // Dungeon rings draw on a separate front layer at order 170.
                m_progressorLayer = "WeaponsDungeonFront";
                m_progressorOrderInLayer = 170;
            }

            if (!m_isInMouse)
            {
                ResetProgressorLayer();
            }
            else
            {
                // While held by the mouse, the ring uses order 470, which equals 170 plus the 300
                // that SetProgressorLayer adds.
                m_progressor.SetSortingOrder(470);
            }

            // Two flips leave the sign of m_rotationSpeed as it was but push the current direction
            // into the arrow, art scale and building sprite. The outline's x scale is negated
            // twice and ends unchanged.
            ChangeDirrection();
            ChangeDirrection();

            m_updateAch149 = true;

            InitOutline();

            // Captured after the direction setup and before the first placement pass, which uses
            // them as base offsets.
            m_maskDefPos = m_mask.transform.localPosition;
            m_artDefPos = m_rigidbody.transform.localPosition;
            m_gridElement.OnPlacementChanged += OnPlacementChanged;
            // Subscribes first, then applies the current placement so the visuals match without
            // waiting for a change event.
            OnPlacementChanged(m_gridElement.GetMyPlacement());
        }
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;

        switch (m_lvl)
        {
            case 1:
                {}
                break;

            case 2:
                {
                    // Only level 2 raises the ammo multiplier, and level 1 keeps the default.
                    m_maxAmmoMultipler = 1.5f;
                }
                break;
        }

        m_grid.SetZonesVisible(true, false);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // The expression reduces to -360, i.e. zero world rotation, so the no_rotation child stays
        // upright while the physics body spins.
        m_noRotation.eulerAngles = new Vector3(0, 0, m_rigidbody.transform.eulerAngles.z - 360 - m_rigidbody.transform.eulerAngles.z);
    }
   
    void UpdateMask()
    {
        // Mask regeneration is requested only while the grid element is in state 1.
        if(m_gridElement.GetState() == 1)
        {
            m_maskManger.NeedGenerateMask();
        }
    }



    public void DoAttack(RagdollPart _part, float distance)
    {       
        Achievement25.Start();
        Achievement26.Start();

        Attack (_part, distance);
        m_progressor.SetVals(m_ammo, m_maxAmmo);

        // Running out of ammo stops path movement and advances Achievement181.
        if (m_ammo == 0)
        {
            m_movingByGraph = false;
        }

        if (m_ammo == 0)
        {
            Achievement181.Progress();
        }
    }

    protected override void HideWeapon()
    {
        // Zeroing the hinge anchor and making the body dynamic hands it over to the physics
        // engine.
        m_rigidbody.GetComponent<HingeJoint2D>().anchor = new Vector2();
        m_rigidbody.isKinematic = false;
    }

    void InitOutline()
    {
        m_objForOutline.transform.Find("dungeon").gameObject.SetActive(m_isDungeon);
        m_objForOutline.transform.Find("lab").gameObject.SetActive(!m_isDungeon);
    }

    public override void Place()
    {
        base.Place();
        InitOutline();
    }

    IEnumerator ShowArt()
    {
        yield return new WaitForSeconds(0.1f);
        // After 0.1 s, every placement except 5 swaps the building sprite for the spinning art,
        // while placement 5 already shows the art.
        if(m_gridElement.GetMyPlacement() != 5)
        {
            m_buildingMode.SetActive(false);
            m_artObj.SetActive(true);
        }
        
    }

    protected override void ResetForPlayMode()
    {
        m_dirrectionSprite.enabled = false;
        m_rigidbody.velocity = new Vector2();
        m_rigidbody.angularVelocity = 0;
        // The body stays kinematic, so the angular velocity set below spins it without forces or
        // gravity acting on it.
        m_rigidbody.isKinematic = true;

        // The current rotation is saved at each play start so that ResetForBuildingMode can
        // restore it.
        m_initRotation = transform.eulerAngles.z;
        m_rigidbody.angularVelocity = m_rotationSpeed;
        m_physics.PlayMode();

        Deselected();
        // Raises the static needMask counter on every play start before requesting a rebuild.
        MaskManager.needMask++;
        m_maskManger.NeedGenerateMask(); 
        StartCoroutine(ShowArt());
        ConfigProgressor();

        base.ResetForPlayMode();
    }

    protected override void ResetForBuildingMode()
    {
        m_dirrectionSprite.enabled = true;
        m_rigidbody.velocity = new Vector2();
        m_rigidbody.angularVelocity = 0;
        m_rigidbody.isKinematic = true;
        // The ring shows full ammo again in building mode.
        m_progressor.SetVals(m_maxAmmo, m_maxAmmo);

        // Only z is restored, to the value recorded at play start, and x and y stay as they are.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, m_initRotation);
        m_rigidbody.angularVelocity = 0;
        m_physics.ResetBlood();
        m_physics.transform.eulerAngles = Vector3.zero;
        if(m_gridElement.GetMyPlacement() != 5)
        {
            m_buildingMode.SetActive(true);
            m_artObj.SetActive(false);
        }
        
        ConfigProgressor();
    }

    void ConfigProgressor()
    {
        // Ring rule: the centre ring for placements 0 and 5, the wall ring for any other value.
        if(m_gridElement.GetMyPlacement() != 5 && m_gridElement.GetMyPlacement() != 0)
        {
            m_centerProgressor.gameObject.SetActive(false);
            m_wallProgressor.gameObject.SetActive(true);
        }
        else
        {
            m_centerProgressor.gameObject.SetActive(true);
            m_wallProgressor.gameObject.SetActive(false);
        }
    }

    public void ChangeDirrection()
    {
        // Direction lives in the sign of m_rotationSpeed, so negating it reverses the spin.
        m_rotationSpeed *= -1;
        var d = Clockwise();
        m_dirrectionArrowAnim.SetBool ("clockwise", d);
        var sc = m_anim.transform.localScale;
        // Art is kept at 0.8 scale and mirrored on x when counter-clockwise.
        m_anim.transform.localScale = d ? new Vector3(0.8f, 0.8f, 1): new Vector3(-0.8f, 0.8f, 1);
        int cl = Clockwise() ? 1 : -1;
        var f = m_anim.transform.localScale.x < 0 ? -1 : 1;

        // The outline mirror flips on every call instead of being set from the direction.
        m_objForOutline.transform.localScale = new Vector3(m_objForOutline.transform.localScale.x * -1, 1, 1);

        m_buildingMode.transform.localScale = new Vector3(m_buildingMode.transform.localScale.x, cl, 1);

        RotateOutline();
    }

    void RotateOutline()
    {
        // The outline is turned 180 degrees for a clockwise speed, or for a counter-clockwise one
        // when the saw's own x scale is mirrored.
        if(transform.localScale.x > 0)
        {
            m_objForOutline.transform.localEulerAngles = new Vector3(0, 0, m_rotationSpeed < 0 ? 180: 0);
        }
        else
        {
            m_objForOutline.transform.localEulerAngles = new Vector3(0, 0, m_rotationSpeed > 0 ? 180 : 0);
        }
    }

    bool Clockwise()
    {
        // In Unity 2D, a negative angular speed means clockwise.
        var s = m_rotationSpeed < 0;
        return s;
    }

    public override void SetProgressorColorMoreAmmo()
    {
        m_progressor.SetBarColorMoreAmmo();
    }

    public override void SetProgressorColorGreen()
    {
        m_progressor.SetGreenBarColor();
    }

    public void PlayHitSound()
    {
        WeaponSound.PlaySaw(_audioSource, 0.8f);
    }

    public override void SetProgressorLayer(string _layerName)
    {
        List<CircleProgressor> m_progressorList = new List<CircleProgressor>(GetComponentsInChildren<CircleProgressor>());

        // Every ring in the children goes 300 orders above the base, e.g. 170 becomes 470.
        m_progressorList.ForEach(x => x.SetLayer(_layerName, (m_progressorOrderInLayer + 300)));
    }

    public override void ResetProgressorLayer()
    {
        base.ResetProgressorLayer();

        // While held by the mouse, the rings keep their raised layer.
        if (m_isInMouse)
        {
            return;
        }
        
        m_wallProgressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
        m_centerProgressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }

    public override void Selected()
    {
        Debug.Log("selected");
    }

    public override void Deselected()
    {
        Debug.Log("deselected");
        m_inPathPreview = false;
    }

    void OnDestroy()
    {
        // Stops a pending ShowArt before the object is gone.
        StopAllCoroutines();
    }


}
