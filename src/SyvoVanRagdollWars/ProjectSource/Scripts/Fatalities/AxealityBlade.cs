/*
 * Handles the blade of a thrown axe, a child of the axe root. When it hits a Player-tagged part,
 * it bloodies the blade sprites, spawns blood, plays a hit sound and breaks the ragdoll on a torso
 * hit. When it hits the table, it hands the axe root to Axeality.AxeInTable. The blade type picks
 * which skin sprite lists show the blood levels.
 */
using System.Collections.Generic;
using UnityEngine;

public class AxealityBlade : MonoBehaviour
{
    [SerializeField]
    mAxeBlade.BladeType m_type = mAxeBlade.BladeType.A;

    [SerializeField]
    Animator m_blood1;
    [SerializeField]
    Animator m_blood2;

    /// <summary>
    /// The latch is per blade, so each axe calls BreakApart at most once.
    /// </summary>
    bool m_ragdollBreak;

    AudioSource m_audioSource;

    /// <summary>
    /// Index into the blood sprite lists; 0 means clean and hides both overlays.
    /// </summary>
    int m_bloodLvl = 0;
    SpriteRenderer m_bloodSpriteRenderer1;
    SpriteRenderer m_bloodSpriteRenderer2;
    List<Sprite> m_bloodBlade;
    List<Sprite> m_bloodHandle;

    void Start()
    {
        m_blood1.gameObject.SetActive(false);
        m_blood2.gameObject.SetActive(false);

        // The audio source is looked up on the parent, so the axe root must hold a child named
        // audioSource.
        m_audioSource = transform.parent.Find("audioSource").GetComponent<AudioSource>();

        m_bloodSpriteRenderer1 = transform.Find("blood1").GetComponent<SpriteRenderer>();
        m_bloodSpriteRenderer2 = transform.Find("blood2").GetComponent<SpriteRenderer>();

        m_bloodSpriteRenderer1.sprite = null;
        m_bloodSpriteRenderer2.sprite = null;

        if (m_type == mAxeBlade.BladeType.A)
        {
            m_bloodBlade = SkinManager.instance.skin.GetDungeonAxeBlade0Sprites();
            m_bloodHandle = SkinManager.instance.skin.GetDungeonAxeHandle0Sprites();
        }
        else
        {
            m_bloodBlade = SkinManager.instance.skin.GetDungeonAxeBlade1Sprites();
            m_bloodHandle = SkinManager.instance.skin.GetDungeonAxeHandle1Sprites();
        }

        // At level 0 this hides the overlays until the first hit.
        UpdateBlood();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Integer Random.Range excludes its upper bound, so the level is 1 to 4. Each hit
            // picks a new level, which can be lower than the last one.
            m_bloodLvl = Random.Range(1, 5);
            UpdateBlood();

            Vector3 the_dir = collision.gameObject.transform.position - gameObject.transform.position;
            DecalManager.instance.SpawnAllBlood(null, collision.gameObject.transform.position, the_dir, 1, true, true);

            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.AXE_HIT, 0.4f, true, true);

            if (collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_0
                        || collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_1
                        || collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_2)
            {
                if (!m_ragdollBreak)
                {
                    Game.instance.GetRagdoll().BreakApart();
                    m_ragdollBreak = true;
                }
            }
        }

        if (collision.gameObject.name == "table_physics")
        {
            // Passes the axe root, the blade's parent. AxeInTable searches under it for the
            // Rigidbody2D to freeze.
            collision.GetComponentInParent<Axeality>().AxeInTable(transform.parent.gameObject);
            SoundManager.PlayMAxeHitTable(m_audioSource, 0.4f);
        }
    }

    void UpdateBlood()
    {
        if (m_bloodLvl == 0)
        {
            m_bloodSpriteRenderer1.gameObject.SetActive(false);
            m_bloodSpriteRenderer2.gameObject.SetActive(false);
        }
        else
        {
            // Each overlay is shown only if its sprite list is not empty.
            if (m_bloodBlade.Count > 0 && m_bloodSpriteRenderer1.gameObject.activeSelf == false)
                m_bloodSpriteRenderer1.gameObject.SetActive(true);

            if (m_bloodHandle.Count > 0 && m_bloodSpriteRenderer2.gameObject.activeSelf == false)
                m_bloodSpriteRenderer2.gameObject.SetActive(true);

            // The level is used directly as the index, so index 0 is never shown after a hit. A
            // level past the list end keeps the previous sprite; level 4 with a four-sprite list
            // leaves it unchanged.
            if (m_bloodLvl < m_bloodBlade.Count)
                m_bloodSpriteRenderer1.sprite = m_bloodBlade[m_bloodLvl];

            if (m_bloodLvl < m_bloodHandle.Count)
                m_bloodSpriteRenderer2.sprite = m_bloodHandle[m_bloodLvl];
        }
    }

}
