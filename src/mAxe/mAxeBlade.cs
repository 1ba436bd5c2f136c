/*
 * Handles contacts for one blade of an m_Axe and shows blood sprites that grow with each hit.
 * Trigger sensors switch the axe's wall-ignoring flag. Collisions check teleport and wall flags
 * first, then pin to walls, and deal damage only while the axe is in S_SHOT. PlayMode loads the
 * blood sprite lists from the current skin by blade type, and BuildingMode resets the blood level
 * to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class mAxeBlade : MonoBehaviour {

    public enum BladeType
    {
        A,
        B
    }
    [SerializeField] BladeType m_type;
    m_Axe m_axe;
    SpriteRenderer m_blood1;
    SpriteRenderer m_blood2;
    int m_bloodLvl;
    List<Sprite> m_bloodBlade;
    List<Sprite> m_bloodHandle;
    void Start () 
    {
        m_axe = transform.parent.gameObject.GetComponent<m_Axe>();
        m_blood1 = transform.Find("blood1").GetComponent<SpriteRenderer>();
        m_blood2 = transform.Find("blood2").GetComponent<SpriteRenderer>();
        UpdateBlood();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "teleportSensorForAxe")
        {
            // Among sensors with this tag, only the one named "resetCollision" clears ignoreWalls;
            // any other sets it.
            if (collision.gameObject.name == "resetCollision")
            {
                m_axe.ignoreWalls = false;
            }
            else
            {
                m_axe.ignoreWalls = true;
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "wallsForDiscoRay")
        {
            // Touching a disco-ray wall marks the axe as teleporting. While that flag is true,
            // this handler stops here for every collision.
            m_axe.isInTeleport = true;
        }
        if (m_axe.isInTeleport)
        {
            return;
        }
        if (m_axe.ignoreWalls)
        {
            return;
        }
        if (col.gameObject.tag == "walls")
        {
            // Up to 10 contacts are filled, but only the first point is used to pin the axe to the
            // wall.
            ContactPoint2D[] contacts = new ContactPoint2D[10];
            col.GetContacts(contacts);
            m_axe.ConnectToWall(contacts[0].point);
        }

        // Wall pinning happens in any state, but damage only in S_SHOT.
        if (m_axe.GetState() != BaseWeapon.S_SHOT)
        {
            return;
        }
        // The impact's relative speed is passed to DealDamage as the damage magnitude.
        float magnitude = col.relativeVelocity.magnitude;
        RagdollPart part = col.gameObject.GetComponent<RagdollPart>();
        if (col.gameObject.tag == "Player" && part != null && !part.isDead)
        {
            m_axe.DealDamage(col.gameObject.GetComponent<RagdollPart>(), magnitude);
            // Each hit on a living Player part raises the blood level by one; the level is used as
            // an index into the sprite lists.
            m_bloodLvl++;
            UpdateBlood();
        }
        if (col.collider.tag == "goblin")
        {
            Achievement218.Progress();
        }
    }
    public void BuildingMode()
    {
        m_bloodLvl = 0;
        UpdateBlood();
    }

    public void PlayMode()
    {
        if (m_type == BladeType.A)
        {
            m_bloodBlade = SkinManager.instance.skin.GetDungeonAxeBlade0Sprites();
            m_bloodHandle = SkinManager.instance.skin.GetDungeonAxeHandle0Sprites();
        }
        else
        {
            m_bloodBlade = SkinManager.instance.skin.GetDungeonAxeBlade1Sprites();
            m_bloodHandle = SkinManager.instance.skin.GetDungeonAxeHandle1Sprites();
        }
    }

    /// <summary>
    /// Level 0 hides both renderers and returns before the lists are read, so the call from Start
    /// works before PlayMode fills them. Past the end of a list the last sprite stays: with 3 blade
    /// sprites, levels 3 and up keep index 2.
    /// </summary>
    void UpdateBlood()
    {
        if (m_bloodLvl == 0)
        {
            m_blood1.gameObject.SetActive(false);
            m_blood2.gameObject.SetActive(false);
            return;
        }
        if (m_bloodBlade.Count > 0 && !m_blood1.gameObject.activeSelf)
        {
            m_blood1.gameObject.SetActive(true);
        }
        if (m_bloodHandle.Count > 0 && !m_blood2.gameObject.activeSelf)
        {
            m_blood2.gameObject.SetActive(true);
        }
        if (m_bloodLvl < m_bloodBlade.Count)
        {
            m_blood1.sprite = m_bloodBlade[m_bloodLvl];
        }
        if (m_bloodLvl < m_bloodHandle.Count)
        {
            m_blood2.sprite = m_bloodHandle[m_bloodLvl];
        }
    }
}
