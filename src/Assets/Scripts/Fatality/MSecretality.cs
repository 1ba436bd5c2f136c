/*
 * Runs a fire kill: the ragdoll's parts 6, 7 and 8 are pushed upward under low gravity while a
 * dragon head shoots four MSecretalityFireball objects at them. The first fireball to reach an
 * unbroken ragdoll splits it and calls SlowDownTime, which later restores gravity and speed and
 * shows the text. Player parts inside this trigger lose half their speed on each physics step and
 * catch fire.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MSecretality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_textPref;
    [SerializeField]
    private Animator m_headAnim;
    [SerializeField]
    private GameObject m_fireballPref;
    [SerializeField]
    private GameObject m_fireballPos;
    
    private FatalityText m_text;
    private AudioSource m_audioSource;
    private List<RagdollPart> m_parts = new List<RagdollPart>();
    private Dictionary<GameObject, RagdollPart> m_fireballList = new Dictionary<GameObject, RagdollPart>();

    void Start()
    {
        transform.position = new Vector3(0, -2, 0);

        m_parts.Add(Game.instance.GetRagdoll().GetPartByType(6));
        m_parts.Add(Game.instance.GetRagdoll().GetPartByType(7));
        m_parts.Add(Game.instance.GetRagdoll().GetPartByType(8));

        AddImpulse();
        StartCoroutine(Fire());
        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0, 7, 0);
        m_text.endPoint = new Vector3(0, 1, 0);
        Game.instance.GetRagdoll().SetGravityScale2(0.2f, true);
        // Fire waits 0.3 s before first using m_audioSource, so assigning it here is in time.
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();

        if(!GameSave.IsSteamAchievementOpened(55))
        {
            GameSave.OpenSteamAchievement(55, 0, 0, true, true);
        }
    }

    void Update()
    {
        m_text.Update();
    }

    private void AddImpulse()
    {
        // The int Random.Range gives -20 to 19 degrees off straight up, scaled to a 1.7 impulse
        // shared by all three parts.
        Vector3 dir = Quaternion.Euler(0, 0, Random.Range(-20, 20)) * Vector3.up;
        dir *= 1.7f;
        m_parts.ForEach(x => x.SetImpuls(dir));
    }

    private IEnumerator Fire()
    {
        for(int i = 0; i < 4; i++)
        {
            yield return new WaitForSeconds(0.3f);
            m_headAnim.SetBool("fire", true);
            GameObject fireball = Instantiate(m_fireballPref);
            fireball.SetActive(true);
            fireball.transform.position = m_fireballPos.transform.position;
            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.FIRE_DRAGON_START_ATTACK, 0.7f, true, true);
            // Targets per shot: shots 0 and 1 aim at part 6, shot 2 at part 7, shot 3 at part 8.
            int partIndex = i >= 2 ? i - 1 : 0;
            fireball.GetComponent<MSecretalityFireball>().Init(m_parts[partIndex].gameObject, m_headAnim.transform.Find("head").gameObject);
        }
        yield return new WaitForSeconds(0.5f);
        m_headAnim.SetBool("fire", false);
    }

    public void SlowDownTime()
    {
        Game.instance.SetSpeed(0.25f);
        StartCoroutine(ReturnTime(0.3f));
    }

    private IEnumerator ReturnTime(float time)
    {
        yield return new WaitForSeconds(time);
        // Gravity was lowered in Start; here it returns to normal along with game speed.
        Game.instance.GetRagdoll().SetGravityScale(1);
        Game.instance.SetSpeed(1);
        yield return new WaitForSeconds(1);
        m_text.Create();
        FatalityName.instance.PlayFatalityName(57);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Player") {
            // Halved on each physics step the part stays inside, so parts quickly slow to near
            // rest.
            collision.GetComponent<Rigidbody2D>().velocity *= 0.5f;
            collision.GetComponent<Rigidbody2D>().angularVelocity *= 0.5f;
            collision.GetComponent<RagdollPart>().StartBurn(0);
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        m_text.Destroy();
    }
}
