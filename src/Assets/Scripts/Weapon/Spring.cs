/*
 * Drives a grid-placed spring weapon that throws ragdoll parts when they touch its body. A
 * SpringAttack on the phBody child calls AttackRagdoll, which spawns blood and checks the cooldown
 * and the playing animation. It then goes through Attack to Shot and OnShot, which apply impulses,
 * fire animator triggers and count achievements. Start looks up child objects for the chosen
 * m_type, and SetParameters turns the grid placement into impulse vectors and mirroring.
 * FixedUpdate runs the phBody reset and the shot cooldown. At levels above 1, spending the last
 * ammo arms a bomb that explodes on the next accepted hit, and BuildingMode clears all of this.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spring : BaseWeapon
{
    [UnityEngine.Space(20)]
    public SpringType m_type = SpringType.UP;
    public enum SpringType { UP, LEFT, RIGHT, FIST }

    [SerializeField] private GameObject m_minePref;
    [SerializeField] private GameObject m_minePos;
    /// <summary>
    /// Colliding child whose BoxCollider2D is a trigger in building mode and solid in play mode;
    /// UpdateSpringBack snaps it back to a fixed local pose after each shot.
    /// </summary>
    private GameObject phBody;
    private GameObject m_boom;

    /// <summary>
    /// Set by OnShot and cleared by UpdateSpringBack once m_backDelay runs out.
    /// </summary>
    private bool m_needBack;
	private Animator m_animator;
    private CircleProgressor m_progressor;
    /// <summary>
    /// Grows in UpdateDelay and is reset to 0 on each accepted shot; reaching m_attackDelay sets
    /// m_canShot again.
    /// </summary>
    private float m_shotDelay;

    /// <summary>
    /// Armed when the last ammo is used at a level above 1; the next hit allowed by m_canShot
    /// explodes and disarms it.
    /// </summary>
    private bool m_needBoom;
    /// <summary>
    /// Countdown in seconds for the phBody reset, put back to 0.1 after each reset.
    /// </summary>
    private float m_backDelay = 0.1f;

    private DecalManager m_bloodManager;

    /// <summary>
    /// Written into m_springImpulse by SetParameters and scaled by 0.3 for non-UP types, so 200
    /// becomes 60.
    /// </summary>
    protected float SPRING_IMPULSE = 200;

    /// <summary>
    /// Grows by m_bloodList.Count / m_maxAmmo per shot, so the last shot reaches the last sprite;
    /// with 4 sprites and 8 ammo it grows by 0.5 each time.
    /// </summary>
    private float m_bloodProgress;

    private GameObject m_bombBlink;

    private Vector2 m_springImpulse = new Vector2();
    private Vector2 m_impulsePoint = new Vector2();
    /// <summary>
    /// Unit vector after SetParameters normalizes it; OnShot multiplies it by m_addImpulse, and
    /// SpringAttack reads it through impulseDirection.
    /// </summary>
    private Vector2 m_addImpulseDirection = new Vector2(0, 1);
    private float m_addImpulse = 7;

    private Animator m_bloodAnim;
    private List<Sprite> m_bloodList;
    private SpriteRenderer m_bloodSprite;

    private bool m_canShot = true;

    protected override void Start()
    {
        base.Start();

        // Called first so the rest of setup runs on top of the base weapon's setup.
        m_needFollowRagdollParts = false;

        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

        phBody = gameObject.transform.Find("phBody").gameObject;

        // Turns off collisions between layers 8 and 10 for the whole physics scene, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(8, 10);

        // LEFT and RIGHT use the same hierarchy and differ only in the sign of m_impulsePoint;
        // FIST resolves only its animator.
        switch (m_type)
        {
            case SpringType.UP:
                m_animator = transform.Find("spring_holder").Find("spring_animation_holder").gameObject.GetComponent<Animator>();
                m_bloodAnim = transform.Find("spring_holder").Find("spring_animation_holder").Find("spring_platform").Find("blood").GetComponent<Animator>(); ;
                m_bloodSprite = transform.Find("spring_holder").Find("spring_animation_holder").Find("spring_platform").Find("blood").GetComponent<SpriteRenderer>(); ;
                m_impulsePoint.Set(0, 0);
                break;
            case SpringType.LEFT:
                m_animator = transform.Find("spring_side_holder 1").Find("spring_side_animation_holder").gameObject.GetComponent<Animator>();
                m_bloodAnim = transform.Find("spring_side_holder 1").Find("spring_side_animation_holder").Find("spring_platform").Find("blood").GetComponent<Animator>(); ;
                m_bloodSprite = transform.Find("spring_side_holder 1").Find("spring_side_animation_holder").Find("spring_platform").Find("blood").GetComponent<SpriteRenderer>(); ;
                m_impulsePoint.Set(3, 0);
                break;
            case SpringType.RIGHT:
                m_animator = transform.Find("spring_side_holder 1").Find("spring_side_animation_holder").gameObject.GetComponent<Animator>();
                m_bloodAnim = transform.Find("spring_side_holder 1").Find("spring_side_animation_holder").Find("spring_platform").Find("blood").GetComponent<Animator>(); ;
                m_bloodSprite = transform.Find("spring_side_holder 1").Find("spring_side_animation_holder").Find("spring_platform").Find("blood").GetComponent<SpriteRenderer>(); ;
                m_impulsePoint.Set(-3, 0);
                break;
            case SpringType.FIST:
                m_animator = gameObject.transform.Find("fist_animation").gameObject.GetComponent<Animator>();
                m_impulsePoint.Set(0, 0);
                break;
        }
        string root = "spring_holder";
        string sprite = "spring_animation_holder";

        // Any type other than LEFT and RIGHT, FIST included, finds the bomb under the
        // spring_holder path.
        switch (m_type)
        {
            case SpringType.LEFT:
            case SpringType.RIGHT:
                root = "spring_side_holder 1";
                sprite = "spring_side_animation_holder";
                break;
        }
        m_bombBlink = transform.Find(root).Find(sprite).Find("bomb").gameObject;
        m_progressor = transform.Find("circle_progressor").gameObject.GetComponent<CircleProgressor>();
        // Dungeon layer and order are set before they are applied just below.
        if (m_isDungeon)
        {
            m_progressorLayer = "WeaponsDungeonBack";
            m_progressorOrderInLayer = 270;
        }
        m_progressor.GetComponent<Renderer>().sortingOrder = m_progressorOrderInLayer;
        ResetProgressorLayer();
        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);

        // OnDestroy removes this handler, so a destroyed spring is not called on placement
        // changes.
        gameObject.GetComponent<GridElement>().OnPlacementChanged += PlaecementChanged;

        // Static counter, taken back down in OnDestroy.
        MaskManager.needMask++;
    }

    void PlaecementChanged(int newPlacement)
    {
        SetParameters(newPlacement);
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;

        switch (m_lvl)
        {
            case 1:
                break;
            case 2:
                m_gridElement.SetMyPlacementMode(4);
                break;
            case 3:
                m_gridElement.SetMyPlacementMode(13);
                break;
        }
        m_grid.SetZonesVisible(true, false);
    }

    protected override void FixedUpdate( )
    {
        base.FixedUpdate();
        
        UpdateSpringBack();
        UpdateDelay();
    }

    /// <summary>
    /// With Time.deltaTime read in FixedUpdate, the fixed step is added each tick; with
    /// m_attackDelay 0.5 and a 0.02 step, 25 ticks re-enable shooting.
    /// </summary>
    void UpdateDelay()
    {
        // The timer only advances while ammo remains or a bomb is armed, so once both are spent
        // m_canShot stays false.
        if (m_ammo > 0 || m_needBoom)
        {
            m_shotDelay += Time.deltaTime;
            if (m_shotDelay >= m_attackDelay) 
            {
                m_canShot = true;
            }
        }
    }

    protected void OnShot(RagdollPart _part)
    {
        m_needBack = true;

        _part.SetImpuls(m_addImpulseDirection * m_addImpulse);
        // Every tracked ragdoll part also gets a third of the push given to the hit part.
        for (int i = 0; i < m_ragdollParts.Count; i++)
        {
            m_ragdollParts[i].SetImpuls(m_addImpulseDirection * m_addImpulse / 3);
        }

        // m_ammo is read after Attack has called Shot; at zero, above level 1, the break trigger
        // fires together with attack.
        if (m_ammo == 0 && m_lvl > 1)
        {
            m_animator.SetTrigger("attack");
            m_animator.SetTrigger("break");
            print("break");
        }
        else
        {
            m_animator.SetTrigger("attack");
        }

        if (m_ammo == 0)
        {
            Achievement224.Progress();
            // Achievement223 counts only when the spring sits in placement 1.
            if (m_gridElement.GetMyPlacement() == 1)
                Achievement223.Progress();
        }
        SoundManager.PlaySpring(1);

        Achievement5.Progress();

        if (_part.GetRagdoll().isInDeathRay == true)
        {
            Achievement85.Progress();
        }
    }

    protected override void Attack(RagdollPart _part, float distance)
    {
        // Dead parts skip Shot but still get OnShot's impulse, animation and sound.
        if (!_part.isDead )
            Shot(_part, distance, true);       
        OnShot(_part);

        if (m_progressor)
        {
            m_progressor.SetVals(m_ammo, m_maxAmmo);
        }

        Achievement7.AddPlacement(m_gridElement.GetMyPlacement());
    }

    private void UpdateSpringBack()
    {
        if (m_needBack)
        {
            // At a 0.02 step, the 0.1 countdown takes five ticks before phBody is restored.
            m_backDelay -= Time.deltaTime;
            if (m_backDelay <= 0 )
            {
                m_needBack = false;
                m_backDelay = 0.1f;
                phBody.transform.localPosition = new Vector3(0, -1.013f, 0);
                phBody.transform.localEulerAngles = new Vector3(0, 0, 90);
            }
        }
    }

    public override void PlayMode()
    {
        base.PlayMode();


        // Solid colliders in play mode; FIST has no baseBody lookup.
        phBody.GetComponent<BoxCollider2D>().isTrigger = false;
        if (m_type != SpringType.FIST)        
            gameObject.transform.Find("baseBody").gameObject.GetComponent<BoxCollider2D>().isTrigger = false;

        if (m_progressor)
        {
            m_progressor.SetVals(m_ammo, m_maxAmmo);
        }

        // Recomputes the impulse vectors for the current placement before any hit can occur.
        SetParameters(m_gridElement.GetMyPlacement());


        // Random.Range with integers excludes the upper bound, so this picks set 0 or 1.
        int m_numberSpring = Random.Range(0, 2);
        // Copied into a new list, so the Clear in BuildingMode changes only this copy.
        m_bloodList = new List<Sprite>(SkinManager.instance.skin.GetSpringSprites(isDungeon, m_numberSpring));

        MaskManager msk = GameObject.Find("MaskManager").GetComponent<MaskManager>();
        msk.NeedGenerateMask();
    }

    public override void BuildingMode()
    {
        // The bomb is disarmed and its blink hidden before the base class changes mode.
        m_needBoom = false;
        m_bombBlink.SetActive(false);
        m_bombBlink.GetComponent<Animator>().SetBool("idle", false);


        base.BuildingMode();
        m_boom = null;
        phBody.GetComponent<BoxCollider2D>().isTrigger = true;
        if (m_type != SpringType.FIST)        
            gameObject.transform.Find("baseBody").gameObject.GetComponent<BoxCollider2D>().isTrigger = true;

        if (m_progressor)
        {
            m_progressor.SetVals(m_ammo, m_maxAmmo);
        }

        // Blood state is reset only if play mode built a list; the sprite is cleared first.
        if (m_bloodList != null)
        {
            m_bloodProgress = 0;
            if (m_bloodSprite != null)
                m_bloodSprite.sprite = null;
            m_bloodList.Clear();
            m_bloodList = null;
        }

        // FIST has no still state and keeps its current animation.
        switch (m_type)
        {
            case SpringType.UP:
                m_animator.Play("spring_still");
                break;
            case SpringType.LEFT:
                m_animator.Play("spring_side_still");
                break;
            case SpringType.RIGHT:
                m_animator.Play("spring_side_still");
                break;
        }

        // Clears the monsters that SpringAttack tracks, so none stay from the last run.
        phBody.GetComponent<SpringAttack>().Reset();

        if (isDungeon)
        {
            // In dungeons the mine markers hidden by an explosion are shown again.
            for (int i = 0; i < m_minePos.transform.childCount; i++)
            {
                m_minePos.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets LEFT/RIGHT mirroring, then maps placement 1, 4, 2 and 3 to +y, -y, +x and -x impulses.
    /// Placement 3 undoes the mirroring. A placement outside 1–4 leaves the vectors as they were.
    /// </summary>
    private void SetParameters(int placement)
    {
        if (m_type == SpringType.LEFT)
        {
            // In dungeons the animator itself is flipped; elsewhere its parent holder is.
            if (isDungeon)
            {
                m_animator.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                m_animator.transform.parent.localScale = new Vector3(-1, 1, 1);
            }
        }

        if (m_type == SpringType.RIGHT)
        {
            if (isDungeon)
            {
                m_animator.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                m_animator.transform.parent.localScale = new Vector3(1, 1, 1);
            }
        }


        switch (placement)
        {
            case 1:
                m_springImpulse.y = SPRING_IMPULSE;
                if (m_type == SpringType.LEFT)
                {
                    m_addImpulseDirection.Set(-1, 1);                   
                }
                if (m_type == SpringType.RIGHT)
                {
                    m_addImpulseDirection.Set(1, 1);                    
                }
                if (m_type == SpringType.UP)
                {
                    m_addImpulseDirection.Set(0, 1);                    
                }
                break;
            case 4:
                m_springImpulse.y = -SPRING_IMPULSE;
                if (m_type == SpringType.LEFT)
                {
                    m_impulsePoint.Set(-3, 0);                    
                    m_addImpulseDirection.Set(1, -1);
                }
                if (m_type == SpringType.RIGHT)
                {
                    m_impulsePoint.Set(3, 0);                    
                    m_addImpulseDirection.Set(-1, -1);
                }
                if (m_type == SpringType.UP)
                { 
                    m_addImpulseDirection.Set(0, -1);                    
                }
                break;
            case 2:
                m_springImpulse.x = SPRING_IMPULSE;
                if (m_type == SpringType.LEFT)
                {
                    m_impulsePoint.Set(0, -3);
                    m_addImpulseDirection.Set(1, 1);                    
                }
                if (m_type == SpringType.RIGHT)
                {
                    m_impulsePoint.Set(0, 3);
                    m_addImpulseDirection.Set(1, -1);                    
                }
                if (m_type == SpringType.UP)
                {
                    m_addImpulseDirection.Set(1, 0);                    
                }
                break;
            case 3:
                m_springImpulse.x = -SPRING_IMPULSE;
                // Placement 3 undoes the default mirroring set above for both side types.
                if (m_type == SpringType.LEFT)
                {
                    m_impulsePoint.Set(0, 3);

                    if (isDungeon)
                    {
                        m_animator.transform.localScale = new Vector3(1, 1, 1);
                    }
                    else
                    {
                        m_animator.transform.parent.localScale = new Vector3(1, 1, 1);
                    }

                    m_addImpulseDirection.Set(-1, -1);
                }
                if (m_type == SpringType.RIGHT)
                {
                    m_impulsePoint.Set(0, -3);

                    if (isDungeon)
                    {
                        m_animator.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        m_animator.transform.parent.localScale = new Vector3(-1, 1, 1);
                    }

                    m_addImpulseDirection.Set(-1, 1);
                }
                if (m_type == SpringType.UP)
                {
                    m_addImpulseDirection.Set(-1, 0);                    
                }
                break; 
        }

        // Side springs get 30% of the impulse; UP keeps it all.
        if (m_type != SpringType.UP)
        {
            if (m_springImpulse.x != 0)
            {
                m_springImpulse.x *= 0.3f;
            }
            if (m_springImpulse.y != 0)
            {
                m_springImpulse.y *= 0.3f;
            }
        }

        // A diagonal such as (1, 1) becomes about (0.707, 0.707), so side pushes are as strong as
        // straight ones.
        m_addImpulseDirection.Normalize();
    }
    public Vector2 impulseDirection
    {
        get { return m_addImpulseDirection; }
    }

    public void AttackRagdoll(RagdollPart _part)
    {
        // The spring's local +x axis in world space sets the blood direction.
        Vector3 dir = new Vector3(1, 0, 0);

        dir = transform.TransformVector(dir);                 

        float angle = LightingSegment.GetAngle(dir);


        // Blood spawns on every contact, even when the hit is then turned away by the cooldown.
        m_bloodManager.SpawnAllBlood(_part, _part.transform.position, dir, 1, true, true);
        // An armed bomb only explodes once the cooldown has passed, because UpdateDelay keeps
        // running while m_needBoom is set.
        if (m_needBoom && m_canShot)
        {
            if (isDungeon == false)
            {
                m_bombBlink.GetComponent<Animator>().SetBool("idle", true);
            }
            else
            {
                Achievement199.SpringExplotion();
            }
            // Placed at the mine child for UP and side types; for FIST the pooled object keeps its
            // position.
            m_boom = PoolManager.instance.mineWallExplosionPool.GetObject();

            switch (m_type)
            {
                case SpringType.UP:
                    m_boom.transform.position = transform.Find("spring_holder/spring_animation_holder/mine").position;
                    break;
                case SpringType.LEFT:
                    m_boom.transform.position = transform.Find("spring_side_holder 1/spring_side_animation_holder/mine").position;
                    break;
                case SpringType.RIGHT:
                    m_boom.transform.position = transform.Find("spring_side_holder 1/spring_side_animation_holder/mine").position;
                    break;
            }

            // Points the explosion along the spring, turned another 180 degrees when the spring is
            // mirrored on x.
            m_boom.transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - 90);
            if (transform.localScale.x == -1)
            {
                m_boom.transform.eulerAngles = new Vector3(0, 0, m_boom.transform.eulerAngles.z + 180);
            }


            m_needBoom = false;
            // Clearing m_canShot here makes the check below return, so an explosion hit fires no
            // shot.
            m_canShot = false;

            Vector3 rp = m_radiusRenderer.transform.position;
            // Damage is centred on the radius renderer, flattened to z = 0.
            rp.z = 0;
            Functions.ExplotionDamageAndImpulse(_part.GetRagdoll(), rp, 2, 3, 10, m_gridElement.GetWeaponType(), gameObject);

            // Side placements switch the explosion from the horizontal ring to the vertical one.
            if (m_gridElement.GetMyPlacement() == 2 || m_gridElement.GetMyPlacement() == 3)
            {
                m_boom.transform.Find("ringH").gameObject.SetActive(false);
                m_boom.transform.Find("ringV").gameObject.SetActive(true);
            }

            SoundManager.PlaySpringExplosion(1);

            if (isDungeon)
            {
                for (int i = 0; i < m_minePos.transform.childCount; i++)
                {
                    m_minePos.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        // Ignores hits during the cooldown or while layer 0 is still in spring_action.
        if (m_canShot == false || m_animator.GetCurrentAnimatorStateInfo(0).IsName("spring_action"))
            return;

        m_canShot = false; 
        m_shotDelay = 0;

        Attack(_part, 0);

        m_bloodProgress += (float)m_bloodList.Count / (float)m_maxAmmo;

        // With progress 1.5, CeilToInt gives 2 and index 1; the clamp keeps 0 progress at index 0
        // and overshoot at the last sprite.
        if (m_bloodSprite != null)
            m_bloodSprite.sprite = m_bloodList[Mathf.Clamp(Mathf.CeilToInt(m_bloodProgress) - 1, 0, m_bloodList.Count - 1)];

        // Arms the bomb after the last ammo at levels above 1; the blink is only shown outside
        // dungeons.
        if (m_ammo == 0 && m_lvl > 1)
        {
            m_needBoom = true;
            if (isDungeon == false)
            {
                m_bombBlink.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Called through SpringShowMineEvent; parents a new mine under the animator at the marker's
    /// local position, hides the marker and puts the mine into play mode.
    /// </summary>
    public void ShowMine()
    {
        GameObject g = Instantiate(m_minePref);
        g.transform.parent = m_animator.transform;
        g.transform.localPosition = m_minePos.transform.localPosition;
        m_minePos.SetActive(false);
        g.GetComponent<Mine>().PlayMode();
    }

    public override void SetProgressorLayer(string _layerName)
    {
        base.SetProgressorLayer(_layerName);
        // Looks up the progressor by name rather than using m_progressor, so it works even before
        // Start has run.
        transform.Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }
    public override void ResetProgressorLayer()
    {
        base.ResetProgressorLayer();

        // Does nothing before Start resolves the progressor or while the weapon is held by the
        // mouse.
        if (m_progressor == null) return;
        if (m_isInMouse) return;

        m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }

    private void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);  
          
        gameObject.GetComponent<GridElement>().OnPlacementChanged -= PlaecementChanged;
        // The guard keeps the shared counter from going below zero.
        if (MaskManager.needMask > 0)
        {
            MaskManager.needMask--;
        }
    }
}
