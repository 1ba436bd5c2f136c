/*
 * Runs a saw kill: the saw starts above the ragdoll and stays invisible until the ragdoll drops
 * below y = 0. It then fades in and follows a path down the nearer side wall and across the floor
 * while spinning. A sensor child reports contacts through SpawnBlood and BreakBody. The blood
 * count swaps blood sprites onto the blades and base, and the first BreakBody splits the body,
 * slows the game and later shows the fatality text. MaskManager is asked for a new mask every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MSawality : MonoBehaviour
{
    [SerializeField]
    private float m_angularVelocity = 1;
    [SerializeField]
    private float m_speed = 1;
    [SerializeField]
    private GameObject m_textPref;
    [SerializeField]
    private GameObject m_saw;
    [SerializeField]
    private GameObject m_bloodBlades;
    [SerializeField]
    private GameObject m_bloodBase;
    [SerializeField]
    private GameObject m_cutMask;
    [SerializeField]
    private GameObject m_physic;

    /// <summary>
    /// Path corners: the side, floor and top coordinates the saw travels along.
    /// </summary>
    private float m_left = -9.35f;
    private float m_right = 9.35f;
    private float m_down = -4.3f;
    private float m_top = 3.8f;

    private List<Vector2> m_path = new List<Vector2>();
    /// <summary>
    /// The saw moves from m_path[index - 1] toward m_path[index], so starting at 1 makes the first
    /// segment run from the start point to the top corner.
    /// </summary>
    private int m_currentSegmentIndex = 1;
    private FatalityText m_text;
    private Ragdoll m_ragdoll;
    private bool m_inPlace;
    private bool m_updateMove;
    private bool m_updateShow;
    private List<SpriteRenderer> m_bloodRenderers = new List<SpriteRenderer>();
    private SpriteRenderer m_bloodBaseRenderer;
    private bool m_isBroken;
    private List<Sprite> m_bloodList;
    private List<Sprite> m_baseBloodList;
    private int m_countBloodSpawn;
    private bool m_showed;
    private MaskManager m_maskManager;

    private void Start()
    {
        transform.position = Vector3.zero;
        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0, 7, 0);
        m_text.endPoint = new Vector3(0, 1, 0);
        m_ragdoll = Game.instance.GetRagdoll();
        m_saw.transform.position = new Vector3(m_ragdoll.GetPos().x, m_top, 0);
        FindMovingDirection();
        SpriteRenderer rend = m_saw.GetComponent<SpriteRenderer>();
        Color col = rend.color;
        col.a = 0;
        rend.color = col;
        SoundManager.PlaySoundWeapon(m_saw.GetComponent<AudioSource>(), 
            WeaponSoundType.M_SAWALITY_SAW, 0.45f, false, true);
        m_bloodRenderers = new List<SpriteRenderer>(m_bloodBlades.GetComponentsInChildren<SpriteRenderer>());
        m_bloodBaseRenderer = m_bloodBase.GetComponent<SpriteRenderer>();
        m_bloodRenderers.ForEach(x => x.sprite = null);
        m_bloodBaseRenderer.sprite = null;
        m_bloodList = new List<Sprite>(SkinManager.instance.skin.GetDungeonSawSprites());
        m_baseBloodList = new List<Sprite>(SkinManager.instance.skin.GetDungeonSawBaseSprites());
        m_maskManager = GameObject.Find("MaskManager").GetComponent<MaskManager>();
        MaskManager.needMask = 1;

        // The physics object stays off until the saw starts to show.
        m_physic.SetActive(false);
    }

    private void Update()
    {
        m_text.Update();
        UpdateAngle();
        UpdateMove();
        UpdatShow();
        UpdateBloodSprite();
        m_maskManager.NeedGenerateMask();
    }

    private void UpdateBloodSprite()
    {
        if(m_countBloodSpawn == 0)
        {
            return;
        }
        // Integer division, so each sprite lasts two blood spawns; blade sprites come first, then
        // base sprites. With 4 blade and 3 base sprites, 9 spawns give index 4, the first base
        // sprite, and from 14 spawns on nothing changes.
        int index = Mathf.FloorToInt(m_countBloodSpawn / 2);
        if(index < m_bloodList.Count)
        {
            m_bloodRenderers.ForEach(x => x.sprite = m_bloodList[index]);
        }
        else if(index - m_bloodList.Count < m_baseBloodList.Count)
        {
            m_bloodBaseRenderer.sprite = m_baseBloodList[index - m_bloodList.Count];
        }
    }

    private void FindMovingDirection()
    {
        // The saw takes whichever side wall is nearer: at x = -3, |-3 + 9.35| = 6.35 beats 12.35,
        // so it uses the left wall, spins the other way and is mirrored.
        if(Mathf.Abs(m_saw.transform.position.x - m_left) < Mathf.Abs(m_saw.transform.position.x - m_right))
        {
            m_path.Add(m_saw.transform.position);
            m_path.Add(new Vector2(m_left, m_top));
            m_path.Add(new Vector2(m_left, m_down));
            // The last point lies 100 units beyond the far wall, so the saw never reaches it;
            // movement stops once |x| passes 15.
            m_path.Add(new Vector2(m_right + 100, m_down));
            m_angularVelocity *= -1;
            m_saw.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            m_path.Add(transform.position);
            m_path.Add(new Vector2(m_right, m_top));
            m_path.Add(new Vector2(m_right, m_down));
            m_path.Add(new Vector2(m_left - 100, m_down));
        }
    }

    private void UpdateMove()
    {
        if(!m_updateMove)
        {
            return;
        }
        
        Vector2 endSegment = m_path[m_currentSegmentIndex] - (Vector2)m_saw.transform.position;
        Vector2 newPos = m_saw.transform.position;

        newPos += endSegment.normalized * m_speed * Time.deltaTime;
        // Overshoot test: if the new position is farther from the segment start than the segment
        // end is, it is clamped to the end and the next segment begins.
        if(Vector2.Distance(m_path[m_currentSegmentIndex - 1], m_path[m_currentSegmentIndex]) <
            Vector2.Distance(m_path[m_currentSegmentIndex - 1], newPos))
        {
            newPos = m_path[m_currentSegmentIndex];
            if(!m_inPlace)
            {
                m_currentSegmentIndex++;
                if(m_currentSegmentIndex == m_path.Count - 1)
                {
                    m_inPlace = true;
                }
            }
        }
        m_saw.transform.position = newPos;
        if(Mathf.Abs(newPos.x) > 15)
        {
            m_updateMove = false;
        }
    }

    private void UpdateAngle()
    {
        Vector3 angle = m_saw.transform.eulerAngles;
        // m_angularVelocity is in turns per second; the negative value set for the left path spins
        // the saw the other way.
        angle.z += 360 * m_angularVelocity * Time.deltaTime;
        if(angle.z > 360)
        {
            angle.z-=360;
        }
        m_saw.transform.eulerAngles = angle;
        // Reset after the saw turns so the cut mask keeps a fixed world rotation.
        m_cutMask.transform.eulerAngles = Vector3.zero;
    }

    private void UpdatShow()
    {
        if(!m_updateShow)
        {
            // Before showing, this only waits for the ragdoll to fall below y = 0; m_showed keeps
            // it from starting again later.
            if(m_ragdoll.GetPos().y < 0 && !m_showed)
            {
                m_updateShow = true;
                m_physic.SetActive(true);
            }
            return;
        }

        SpriteRenderer rend = m_saw.GetComponent<SpriteRenderer>();
        Color col = rend.color;
        // Alpha rises 5 per second, a 0.2 s fade, after which movement starts.
        col.a += 1 * (Time.deltaTime * 5);
        if(col.a >= 1)
        {
            col.a = 1;
            m_updateMove = true;
            m_updateShow = false;
            m_showed = true;
        }
        rend.color = col;
    }

    private IEnumerator ReturnTime(float timeOffset)
    {
        yield return new WaitForSeconds(timeOffset);
        // Undoes the halving done in RealBreakBody.
        m_speed *= 2;
        Game.instance.SetSpeed(1);
        yield return new WaitForSeconds(3);
        m_text.Create();
        FatalityName.instance.PlayFatalityName(10);
    }

    private IEnumerator RealBreakBody(Vector2 aim)
    {
        // A short delay after the first contact with part 7 before the body splits.
        yield return new WaitForSeconds(0.1f);
        Game.instance.SetSpeed(0.25f);
        m_speed /= 2;
        StartCoroutine(ReturnTime(0.3f));
        RagdollPart part0 = m_ragdoll.GetPartByType(6);
        RagdollPart part1 = m_ragdoll.GetPartByType(7);
        RagdollPart part2 = m_ragdoll.GetPartByType(8);
        Game.instance.GetRagdoll().BreakApart();
        part0.SetImpuls(aim.normalized * 0.4f);
        part1.SetImpuls(aim.normalized * 0.4f);
        part2.SetImpuls(aim.normalized * 0.4f);
    }

    public void BreakBody(Vector2 aim)
    {
        if(m_isBroken)
        {
            return;
        }
        m_isBroken = true;
        StartCoroutine(RealBreakBody(aim));
    }

    public void SpawnBlood(Vector3 pos, Vector2 vec)
    {
        DecalManager.instance.SpawnAllBlood(null, pos, vec, 1, true, true);
        m_countBloodSpawn++;
    }

    private void OnDestroy()
    {
        m_text.Destroy();
        StopAllCoroutines();
    }
}
