/*
 * Draws one ragdoll part (or one door-display part) with the current skin, choosing its sprite
 * every LateUpdate from the part's damage, shock and emotion state. SetSkin only stores the Skin
 * and flags the ice sprite for refresh, so the visible change comes on the next LateUpdate. Normal
 * parts update the base sprite plus bullet, blade and fire overlays, parts in shock show the shock
 * sprite, and door-display parts are left out of this per-frame switching.
 */
using UnityEngine;

public class SkinSwitcher : MonoBehaviour
{
    /// <summary>
    /// True for door-display parts: Start does not look up the overlay children, and LateUpdate
    /// skips damage and shock switching.
    /// </summary>
    [SerializeField]
    private bool m_animInDoor;
    [SerializeField]
    private int m_animDoorPartType = -1;

    private Skin m_skin;
    private RagdollPart m_part;
    private SpriteRenderer m_spriteRenderer;
    private SpriteRenderer m_spriteRendererBullet;
    private SpriteRenderer m_spriteRendererBlade;
    private SpriteRenderer m_spriteRendererFire;

    private RagdollHead m_ragdollHead;
    private bool m_needSwitchEmotion;

    /// <summary>
    /// SetShockLvl casts to byte, so values wrap into 0 to 255; for example, 300 becomes 44.
    /// </summary>
    private byte m_shockLvl;

    private bool m_needUpdateIceSprite;

    #region MonoBehaviour
    void Start ()
    {
        m_part = GetComponent<RagdollPart>();
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_ragdollHead = GetComponent<RagdollHead> ();

        if (!m_animInDoor) 
        {
            m_spriteRendererBlade = transform.Find("blades").GetComponent<SpriteRenderer>();
            m_spriteRendererBullet = transform.Find("bullets").GetComponent<SpriteRenderer>();
            m_spriteRendererFire = transform.Find("fire_img").GetComponent<SpriteRenderer>();
        }

    }
    #endregion

    public void SetSkin ( Skin _skin )
    {
        m_skin = _skin;
        m_needUpdateIceSprite = true;
    }

    private void SetIceSprite()
    {  
        // Reads SkinManager's current skin rather than m_skin; the two match after
        // SkinManager.SetSkin, which assigns its skin before calling here.
        transform.Find("ice").GetComponent< SpriteRenderer >().sprite = SkinManager.instance.skin.GetIce(m_part.GetPartType());
    }

    /// <summary>
    /// Values other than 0 and 1 leave the flag unchanged.
    /// </summary>
    public void NeedSwitchEmotion ( int _val )
    {
        if ( _val == 0 )
        {
            m_needSwitchEmotion = false;
        }
        if ( _val == 1 )
        {
            m_needSwitchEmotion = true;
        }
    }

    public void SetShockLvl ( int _val )
    {
        m_shockLvl = (byte)_val;
    }

    /// <summary>
    /// An undamaged head shows the emotion sprite for the head state when the flag is set, and the
    /// normal sprite otherwise. During an acid fatality, body parts 0 to 2 keep their current
    /// sprite while the other parts still update.
    /// </summary>
    private void SwitchPart()
    {   
        int GeteDmgLvl = m_part.damageLvl;
        if (m_part.GetPartType() == RagdollPart.T_HEAD && GeteDmgLvl == 0)
        {
            if (m_needSwitchEmotion) 
            {
                m_spriteRenderer.sprite = m_skin.emotions [m_ragdollHead.state];
            }
            else
            {
                m_spriteRenderer.sprite = m_skin.GetSprite (m_part.GetPartType (), GeteDmgLvl);
            }
        }
            
        else if (!Game.instance.GetRagdoll().isInAcidInFatality)
        {
            m_spriteRenderer.sprite = m_skin.GetSprite (m_part.GetPartType (), GeteDmgLvl);
        }            
        else if (m_part.GetPartType() != RagdollPart.T_BODY_0 && 
            m_part.GetPartType() != RagdollPart.T_BODY_1 
            && m_part.GetPartType() != RagdollPart.T_BODY_2 )
        {
            m_spriteRenderer.sprite = m_skin.GetSprite (m_part.GetPartType (), GeteDmgLvl);
        }
        
    }

    /// <summary>
    /// Overlay levels start at 1 and 0 means none, so level n picks sprite n - 1: bullet level 2
    /// gives index 1. The fire sprite is reassigned at index 0 every frame.
    /// </summary>
    private void SwitchDamageSprite()
    {
        int bullet = m_part.bulletDamageLvl;
        int blade = m_part.bladeDamageLvl;
        if (bullet > 0) 
        {
            m_spriteRendererBullet.sprite = m_skin.GetBulletSprite (m_part.GetPartType (), bullet - 1);
        }
        if (blade > 0) 
        {
            m_spriteRendererBlade.sprite = m_skin.GetBladeSprite (m_part.GetPartType (), blade - 1);
        }
        if ( bullet == 0 ) 
        {
            m_spriteRendererBullet.sprite = null;
        }
        if ( blade == 0 ) 
        {
            m_spriteRendererBlade.sprite = null;
        }


        m_spriteRendererFire.sprite = m_skin.GetFireSprite (m_part.GetPartType (), 0);
    }

    private void SwitchInDoor()
    {
    }

    private void SwitchShock()
    {
        m_spriteRenderer.sprite = m_skin.GetShock ( m_part.GetPartType () , m_shockLvl );
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the sprite reflects the part state from this frame.
    /// </summary>
    void LateUpdate()
    {
        if (!m_animInDoor && !m_part.inShock ) 
        {
            SwitchPart ();
            SwitchDamageSprite();
            // The ice refresh happens once per SetSkin; while the part is in shock it stays
            // pending until the shock ends.
            if(m_needUpdateIceSprite)
            {
                m_needUpdateIceSprite = false;
                SetIceSprite();
            }
        }

        if (m_animInDoor) 
        {
            SwitchInDoor ();
        } 
        else if (m_part.inShock) 
        {
            SwitchShock ();
        }
    }
}
