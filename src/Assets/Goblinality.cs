/*
 * Plays a goblin fatality started by SetGoblin, which moves goblins to the fatality layer, turns
 * off ragdoll gravity, relaunches parts 6 to 8 and prepares the text. Each Update then grows the
 * goblin and fades in its fatalitySprite children. After half a second Update breaks the ragdoll
 * apart, slows the game to 0.25 and starts ReturnTime. ReturnTime restores speed and gravity after
 * one second and shows the text and name two seconds later. SetGoblin has to run before the first
 * Update, which uses m_text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Goblinality : MonoBehaviour
{
    [SerializeField]
    GameObject m_textPref;
    //needed to set goblin type
    Goblin m_goblin;
    //text object
    FatalityText m_text;
    //if ragdoll is smashed
    bool m_break;
    //goblin spirtes
    List<SpriteRenderer> m_sprites = new List<SpriteRenderer>();
    //time before ragdoll will be smashed
    float m_timeToBreak = 0.5f;
    //goblin target scale
    float m_targetScale = 2;
    public void SetGoblin(Goblin goblin)
    {
        GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().AllGoblinsFatalityLayer();
        m_goblin = goblin;
        m_goblin.currentTimeToDisappear = 0;
        m_goblin.PlayHAHA();
        Ragdoll ragdoll = Game.instance.GetRagdoll();
        ragdoll.SetGravityScale2(0f,false);
        //change impuls to parts
        for(int i=6; i<=8; i++)
        {
            RagdollPart part = ragdoll.GetPartByType(i);
            // Keeps only the direction, adds 0.3 upward, then scales by 10: a velocity of (3, 0)
            // becomes (10, 3), and a zero velocity becomes (0, 3).
            part.rigidbody.velocity = part.rigidbody.velocity.normalized;
            part.rigidbody.velocity += new Vector2(0,0.3f);
            part.rigidbody.velocity*=10;
        }
        Functions.ChangeLayer(m_goblin.gameObject, "fatality");
        FindSprites();
        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0f, 7f, 0f);
        m_text.endPoint = new Vector3(0f, 1f, 0f);
    }

    private void Update()
    {
        //update text
        m_text.Update();
        UpdateShowing();
        UpdateBreak();
    }
    private void UpdateBreak()
    {
        // m_break makes the smash happen only once.
        if (m_break == true)
            return;
        m_timeToBreak -= Time.deltaTime;
        if (m_timeToBreak <= 0)
        {
            //Smash ragdoll
            m_break = true;
            Game.instance.GetRagdoll().BreakApart();
            Game.instance.GetRagdoll().GetPartByType(6).SetImpuls(Random.insideUnitCircle.normalized*0.5f);
            Game.instance.GetRagdoll().GetPartByType(7).SetImpuls(Random.insideUnitCircle.normalized * 0.5f);
            Game.instance.GetRagdoll().GetPartByType(8).SetImpuls(Random.insideUnitCircle.normalized * 0.5f);
            Game.instance.SetSpeed(0.25f);
            StartCoroutine(ReturnTime(1f));
        }
    }
    private void UpdateShowing()
    {
        if (m_goblin != null)
        {
            float delta = Time.deltaTime;
            float scale = m_goblin.transform.localScale.x;
            // Scale grows by 2 per second; the clamp tests the scale read before growing, so it
            // takes hold on the frame after 2 is passed.
            m_goblin.transform.localScale = new Vector3(scale+(delta*2),scale + (delta * 2), 1f);
            if (scale >= m_targetScale)
                m_goblin.transform.localScale = new Vector3(m_targetScale, m_targetScale, 1f);
            for(int i=0; i<m_sprites.Count; i++)
            {
                Color col = m_sprites[i].color;
                // Alpha rises by 1 per second and is capped at 1.
                col.a += delta;
                if (col.a>1)
                    col.a = 1;
                m_sprites[i].color = col;
            }
        }
    }
    IEnumerator ReturnTime(float time)
    {
        yield return new WaitForSeconds(time);
        Game.instance.SetSpeed(1f);
        Game.instance.GetRagdoll().SetGravityScale2(1f, false);
        yield return new WaitForSeconds(2f);
        m_text.Create();
        FatalityName.instance.PlayFatalityName(WeaponManager.WEAPON_M_GOBLIN);
    }
    public void FindSprites()
    {
        // Inactive children are included, and each sprite named fatalitySprite is switched on and
        // then faded in by UpdateShowing.
        var sprites = m_goblin.GetComponentsInChildren<SpriteRenderer>(true);
        for(int i=0; i<sprites.Length; i++)
        {
            if(sprites[i].name == "fatalitySprite")
            {
                sprites[i].gameObject.SetActive(true);
                m_sprites.Add(sprites[i]);
            }
        }
    }
	private void OnDestroy()
	{
		m_text.Destroy();
		StopAllCoroutines();
	}
}
