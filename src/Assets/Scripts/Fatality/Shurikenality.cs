/*
 * Stages a shuriken finish on the game's ragdoll. Start whitens the background, nudges the body
 * toward mid-height and plays the intro sound. After 0.3 s, TimeScale slows the game, damps and
 * stops the torso, and launches a spinning shuriken from the screen edge on the body's side. When
 * the shuriken's trigger reports a hit, BreakeRagdoll splits the ragdoll once and then runs three
 * things: impulses away from the shuriken's origin, a blood burst, and a delayed return to normal
 * speed followed by the title. OnDestroy sets the background back to black.
 */
using UnityEngine;
using System.Collections;

public class Shurikenality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_border = null;
    [SerializeField]
    private GameObject m_shuriken = null;
    [SerializeField]
    private GameObject m_text = null;
    //==================================
    private float m_shurikenOffset = 0f;
    private Ragdoll m_ragdoll = null;

    //==================================
    private void Start()
    {
        // The background sprite turns opaque white for the whole sequence, and OnDestroy sets it
        // back to opaque black.
        GameObject.Find("GameBackground").transform.Find("black_scene").gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        PushToCenter();
        StartCoroutine(ShowBorder());
        StartCoroutine(TimeScale());
        FatalitySound.PlayFatalitySound(FatalitySoundType.SHURIKENALITY_SHOW, null, 0.4f);
        

    }

    private IEnumerator ShowBorder()
    {
        yield return new WaitForSeconds(0.1f);
        GameObject border = GameObject.Instantiate(m_border);
        border.transform.position = Vector3.zero;

    }

    private void PushToCenter()
    {
        // A body with y strictly between -2 and 1.7 is left alone. Below 0 it gets an upward
        // impulse of 4, and above 2 a downward impulse of 1. A body between 1.7 and 2 passes this
        // check but matches neither branch.
        if (m_ragdoll.mainBody.transform.position.y > -2f)
        {
            if (m_ragdoll.mainBody.transform.position.y < 1.7)
            {
                return;
            }
        }

        Vector3 dir = Vector3.zero - m_ragdoll.mainBody.transform.position;
        dir.Normalize();

        if (m_ragdoll.mainBody.transform.position.y < 0)
        {
            m_ragdoll.mainBody.SetImpuls(new Vector2(0, 4f));
        }
        if (m_ragdoll.mainBody.transform.position.y > 2)
        {
            m_ragdoll.mainBody.SetImpuls(new Vector2(0, -1f));
        }
    }

    private IEnumerator TimeScale()
    {
        // After 0.3 s the torso velocities are zeroed (0.005 s later, in StopMovingRagdoll), drag
        // is raised to 3, the game runs at 0.25 speed and the shuriken is launched.
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(StopMovingRagdoll());
        // This drag stays until ShowText sets it back to 0 after the hit.
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).rigidbody.drag = 3;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).rigidbody.drag = 3;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).rigidbody.drag = 3;
        Game.instance.SetSpeed(0.25f);
        CreateShuriken();

    }
    private IEnumerator StopMovingRagdoll()
    {
        yield return new WaitForSeconds(0.005f);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).rigidbody.velocity = Vector2.zero;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).rigidbody.velocity = Vector2.zero;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).rigidbody.velocity = Vector2.zero;
    }

    private void CreateShuriken()
    {
        GameObject shuriken = GameObject.Instantiate(m_shuriken);

        // The shuriken starts at x = -10 when the body is left of 0, otherwise at x = +10, at the
        // body's height. It moves at 30 units/s toward the body and spins at 3000°/s, with the
        // sign depending on the side. A body exactly at x = 0 is approached from the right.
        if (m_ragdoll.mainBody.transform.position.x < 0)
        {
            shuriken.transform.position = new Vector3(-10, m_ragdoll.mainBody.transform.position.y, 0);
            shuriken.GetComponent<Rigidbody2D>().velocity = new Vector2(30, 0);
            shuriken.GetComponent<Rigidbody2D>().angularVelocity = -3000f;
        }
        else
        {
            shuriken.transform.position = new Vector3(10, m_ragdoll.mainBody.transform.position.y, 0);
            shuriken.GetComponent<Rigidbody2D>().velocity = new Vector2(-30, 0);
            shuriken.GetComponent<Rigidbody2D>().angularVelocity = 3000f;
        }
        AudioSource audioShuriken = shuriken.GetComponent<AudioSource>();
        // The flight sound loops on the shuriken's own AudioSource.
        FatalitySound.SetIdleSound(audioShuriken, FatalitySoundType.SHURIKENALITY_IDLE_FLY, 1f, true, 1f);
    }

    /// <summary>
    /// The flag makes the break sequence run only once, even if the trigger fires again.
    /// </summary>
    private bool broken = false;
    /// <summary>
    /// ShurikenalityShurikenTrigger calls this when the shuriken touches a Player-tagged collider.
    /// </summary>
    public void BreakeRagdoll()
    {
        if (broken)
        {
            return;
        }

        broken = true;
        m_ragdoll.BreakApart();

        StartCoroutine(SetImpulseAfterBreak());
        StartCoroutine(ShowText());

        FatalitySound.PlayFatalitySound(FatalitySoundType.SHURIKENALITY_HIT, m_ragdoll.audioSourceMain, 1f, true, 1f);
        m_ragdoll.ShadeForBuletality();

        StartCoroutine(SpawnBood());
    }

    private int m_countBlood = 0;
    /// <summary>
    /// Spawns blood on 20 consecutive frames around the ragdoll position, with an x jitter of ±0.2
    /// and the same up/down aim split as a coin flip.
    /// </summary>
    private IEnumerator SpawnBood()
    {
        while (m_countBlood < 20)
        {
            yield return null;
            m_countBlood++;

            int random = UnityEngine.Random.Range(1, 100);
            Vector3 aim = new Vector3(-1f, 0, 0);
            if (random > 50)
            {
                aim.y = 0.5f;
            }
            else
            {
                aim.y = -0.5f;
            }

            Vector3 pos = new Vector3();
            pos += m_ragdoll.GetPos();
            pos.x += UnityEngine.Random.Range(-0.2f, 0.2f);
            pos.y += UnityEngine.Random.Range(0.2f, 0.2f);
            GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(null, pos, aim, UnityEngine.Random.Range(0.8f, 1f), true, false);
        }
    }

    private IEnumerator SetImpulseAfterBreak()
    {
        yield return new WaitForSeconds(0.02f);
        // A body left of 0 is pushed right with an x impulse of 1 to 1.5, otherwise it is pushed
        // left, and each part gets a small random y of ±0.2. This matches the direction the
        // shuriken travelled.
        if (m_ragdoll.mainBody.transform.position.x < 0)
        {
            m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).SetImpuls(new Vector2(UnityEngine.Random.Range(1f, 1.5f), UnityEngine.Random.Range(-0.2f, 0.2f)));
            m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).SetImpuls(new Vector2(UnityEngine.Random.Range(1f, 1.5f), UnityEngine.Random.Range(-0.2f, 0.2f)));
            m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).SetImpuls(new Vector2(UnityEngine.Random.Range(1f, 1.5f), UnityEngine.Random.Range(-0.2f, 0.2f)));
        }
        else
        {
            m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).SetImpuls(new Vector2(UnityEngine.Random.Range(-1.5f, -1f), UnityEngine.Random.Range(-0.2f, 0.2f)));
            m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).SetImpuls(new Vector2(UnityEngine.Random.Range(-1.5f, -1f), UnityEngine.Random.Range(-0.2f, 0.2f)));
            m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).SetImpuls(new Vector2(UnityEngine.Random.Range(-1.5f, -1f), UnityEngine.Random.Range(-0.2f, 0.2f)));
        }
    }

    private IEnumerator ShowText()
    {
        // After 0.4 s the game returns to normal speed and the drag added in TimeScale is removed.
        // One second later the title and fatality name 24 appear.
        yield return new WaitForSeconds(0.4f);

        Game.instance.SetSpeed(1f);

        m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).rigidbody.drag = 0;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).rigidbody.drag = 0;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).rigidbody.drag = 0;
        FatalitySound.PlayFatalitySound(FatalitySoundType.SHURIKENALITY_TEXT, null, 1f, true, 1f);


        yield return new WaitForSeconds(1f);
        GameObject text = GameObject.Instantiate(m_text) as GameObject;
        text.transform.position = Vector3.zero;
        FatalityName.instance.PlayFatalityName(24);
    }

    private void OnDestroy()
    {
        GameObject.Find("GameBackground").transform.Find("black_scene").gameObject.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
    }

}
