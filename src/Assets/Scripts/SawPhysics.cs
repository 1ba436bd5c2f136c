/*
 * Drives a saw's blood visuals and its hits on the player. Init finds the blood sprite renderers:
 * one on the saw, or one per blade plus a base renderer when dungeon is true. PlayMode picks the
 * sprite sets. A collision while the Saw set through SetSaw is in state 3 attacks a live player
 * part, advances the blood sprite, switches the saw to state 2 and spawns blood, and touching a
 * balloon pops it. ResetBlood clears the sprites and drops the lists, so PlayMode has to run again
 * before the next hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SawPhysics : MonoBehaviour
{
    private Saw m_saw;
    private List<SpriteRenderer> m_bloodSprites = new List<SpriteRenderer>();

    private DecalManager m_bloodManager;

    private Animator m_bloodAnim;

    private int m_bloodId;

    private float m_bloodProgress;

    private List<Sprite> m_bloodList;

    private List<Sprite> m_baseBloodList;

    private SpriteRenderer m_baseBloodSprite;

    private bool m_dungeon;

    public void Init(bool dungeon)
    {
        this.m_dungeon = dungeon;
        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        m_bloodAnim = transform.Find("art/art").Find("saw").Find("blood").GetComponent<Animator>();
        if (!m_dungeon)
        {
            m_bloodSprites.Add(transform.Find("art/art/saw/blood").GetComponent<SpriteRenderer>());
            return;
        }
        // Dungeon saws have several blades, each with its own blood child, and every one of them
        // gets the same sprite on a hit.
        Transform blades = base.transform.Find("art/art/blades");
        for (int i = 0; i < blades.childCount; i++)
        {
            m_bloodSprites.Add(blades.GetChild(i).transform.Find("blood").GetComponent<SpriteRenderer>());
        }

        this.m_baseBloodSprite = base.transform.Find("art/no_rotation/saw_base_m/blood").GetComponent<SpriteRenderer>();
    }

    private void OnCollisionEnter2D(Collision2D _collistion)
    {
        // Hits outside state 3 are ignored entirely, balloons included.
        if (this.m_saw.GetState() != 3)
        {
            return;
        }

        RagdollPart component = _collistion.gameObject.GetComponent<RagdollPart>();

        if (_collistion.gameObject.tag == "Player" && (!component.isDead))
        {
            this.m_saw.DoAttack(component, 0f);
            // Each hit adds Count / maxAmmo to the progress, so the last sprite is reached as ammo
            // runs out. Example: with 4 sprites and maxAmmo 8, progress goes 0.5, 1.0, 1.5 and
            // gives indices 0, 0, 1. It reaches index 3 on the eighth hit, and later hits stay
            // clamped at 3.
            this.m_bloodProgress += (float)this.m_bloodList.Count / (float)this.m_saw.m_maxAmmo;
            int num = Mathf.CeilToInt(this.m_bloodProgress) - 1;

            if (num < 0)
            {
                num = 0;
            }
            else if (num > this.m_bloodList.Count - 1)
            {
                num = this.m_bloodList.Count - 1;
            }

            foreach (SpriteRenderer spriteRenderer in this.m_bloodSprites)
            {
                spriteRenderer.sprite = this.m_bloodList[num];
            }

            if (this.m_baseBloodSprite != null )
            { 
                // The base sprite index grows with spent ammo. With ammo 3 of 8 and 4 sprites,
                // 0.625 × 4 = 2.5 gives index 2. Capping at 0.99 makes empty ammo give index 3
                // rather than 4, which would be out of range.
                float i = 1 - ((float)m_saw.m_ammo / (float)m_saw.m_maxAmmo);
                if (i >= 1)
                    i = 0.99f;
                i *= this.m_baseBloodList.Count;

                this.m_baseBloodSprite.sprite = this.m_baseBloodList[(int)i];
            }

            this.m_saw.ChangeState(2);
            Vector3 aim = new Vector3( 1, 0);
            aim = base.transform.TransformVector(aim);
            float angle = LightingSegment.GetAngle(aim) - 90f;

            this.m_bloodManager.SpawnAllBlood(component, _collistion.transform.position, aim, 0.8f, true, true);

            if (this.m_saw != null)
            {
                this.m_saw.PlayHitSound();
            }
        }
        else if (_collistion.gameObject.tag == "baloon")
		{
            // The HM_Balloon component is looked up two levels above the collider's object.
            _collistion.gameObject.transform.parent.parent.GetComponent<HM_Balloon>().Pop();
		}
    }


    public void SetSaw(Saw saw)
    {
        m_saw = saw;
    }

    public void PlayMode()
    {
        int style = UnityEngine.Random.Range(0, 2);

        if (!this.m_dungeon)
        {
            this.m_bloodList = new List<Sprite>(SkinManager.instance.skin.GetSawSprites(style));
        }
        else
        {
            this.m_bloodList = new List<Sprite>(SkinManager.instance.skin.GetDungeonSawSprites());
            this.m_baseBloodList = new List<Sprite>(SkinManager.instance.skin.GetDungeonSawBaseSprites());
        }
    }

    public void ResetBlood()
    {
        if (this.m_bloodList != null)
        {
            foreach (SpriteRenderer spriteRenderer in this.m_bloodSprites)
            {
                spriteRenderer.sprite = null;
            }

            this.m_bloodList.Clear();
            this.m_bloodList = null;
            this.m_bloodProgress = 0f;

            if (this.m_baseBloodSprite != null)
            {
                this.m_baseBloodSprite.sprite = null;
                m_baseBloodList = null;
            }
        }
    }
}
