/*
 * Runs the spike fatality. On start it pins the ragdoll's first body part at its current x, places
 * the spike rig under it and hinges the spike to that part. After half a second it fires the spike
 * animation, hides the body sprites, and spawns blood, the title word and sounds on staggered
 * timers. LateUpdate reapplies the current skin's spike sprites every frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Фатальность с шипами с клетки и брызгами крови.
/// </summary>
public class Stakality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_word;
    [SerializeField]
    private GameObject m_blood;

    private Ragdoll m_ragdoll;
    private RagdollPart m_mainBody;
    private Animator m_spikeAnimator;

    // Skin stuff
    private SpriteRenderer[] m_listParts;
    private Skin m_curSkin;
    private SpriteRenderer m_spikes;

    private DecalManager m_bloodManager; // менеджер создания лужи бллад

    /// Use this for initialization
    private void Start()
    {
        // Blood stuff
        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

        m_ragdoll = GameObject.Find("ragdoll").GetComponent<Ragdoll>();
        m_mainBody = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
        // Frozen X and rotation keep the body over the spike, which is placed at the same x and a
        // fixed y of -4.7.
        m_mainBody.rigidbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;

        Vector3 pos = Vector3.zero;
        pos.x = m_mainBody.rigidbody.position.x;
        pos.y = -4.7f;
        transform.position = pos;

        // The hinge ties the spike to the body's rigidbody, so the two move together once the
        // spike animates.
        transform.Find("spikality_spike").gameObject.GetComponent<HingeJoint2D>().connectedBody = m_mainBody.rigidbody;
        transform.Find("spikality_spike").gameObject.GetComponent<HingeJoint2D>().enabled = true;

        m_spikeAnimator = transform.Find("spikality_spike").gameObject.GetComponent<Animator>();

        // Attack's first step is a wait, so the skin fields set below are filled before it goes
        // further.
        StartCoroutine(Attack());

        FatalitySound.PlayFatalitySound(FatalitySoundType.STAKEALITY_SHOW, null, 1, true, 1);



        // Skin stuff
        m_listParts = transform.Find("spikality_spike").Find("parts").GetComponentsInChildren<SpriteRenderer>();
        m_spikes = transform.Find("spikality_spike").Find("sensor").GetComponent<SpriteRenderer>();

        m_curSkin = SkinManager.instance.skin;
    }

    private void LateUpdate()
    {
        // Sprites are matched by index, so the skin's part array must hold at least as many
        // entries as there are renderers under parts. Parts come from the skin cached in Start,
        // while the robot check reads the live skin type.
        for (int i = 0; i < m_listParts.Length; i++)
        {
            m_listParts[i].sprite = m_curSkin.GetStakealityParts()[i];
        }

        m_spikes.sprite = m_curSkin.GetStakealitySpikes();

        if (SkinManager.instance.skinType == SkinEnum.Robot)
        {
            // For the robot skin, these three child sprites are cleared each frame after the skin
            // sprites are set.
            transform.Find("spikality_spike").Find("GameObject (1)").gameObject.GetComponent<SpriteRenderer>().sprite = null;
            transform.Find("spikality_spike").Find("GameObject (2)").gameObject.GetComponent<SpriteRenderer>().sprite = null;
            transform.Find("spikality_spike").Find("GameObject (3)").gameObject.GetComponent<SpriteRenderer>().sprite = null;
        }
    }

    private IEnumerator Attack()
    {
        // Timeline from the start of Attack: spike and blood at 0.5 s, flesh sound at 0.62 s, word
        // at 0.7 s.
        yield return new WaitForSeconds(0.5f);

        var blood = Instantiate(m_blood);
        blood.transform.position = m_mainBody.transform.position;

        m_spikeAnimator.SetTrigger("attack");

        // Only the three sprite renderers are switched off; the part objects and rigidbodies are
        // left as they are.
        ConnectBody();

        StartCoroutine(CreateWord());

        StartCoroutine(Boold());
        StartCoroutine(StartFleshSound());
    }

    private IEnumerator StartFleshSound()
    {

        yield return new WaitForSeconds(0.12f);

        FatalitySound.PlayFatalitySound(FatalitySoundType.STAKEALITY_FLESH, m_ragdoll.audioSourceMain, 1, true, 1);


    }


    private IEnumerator CreateWord()
    {
        yield return new WaitForSeconds(0.2f);

        var word = Instantiate(m_word);
        word.transform.position = Vector3.zero;
        FatalitySound.PlayFatalitySound(FatalitySoundType.STAKEALITY_TEXT, null, 1, true, 1);
        FatalityName.instance.PlayFatalityName(17);

    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Привязать тело к шипам
    /// </summary>
    public void ConnectBody()
    {
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).gameObject.GetComponent<SpriteRenderer>().enabled = false;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).gameObject.GetComponent<SpriteRenderer>().enabled = false;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).gameObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    /// <summary>
    /// Создать кровищу
    /// </summary>
    /// <returns></returns>
    private IEnumerator Boold()
    {
        int countBlood = 0;

        // Runs for 11 frames (count 1 to 11). The 5 even counts spawn 3 blood decals with
        // particles each (15), and the 6 odd counts spawn 6 without particles (36), for 51 in all.
        while (countBlood <= 10)
        {
            countBlood++;

            if (countBlood % 2 == 0)
            {
                SpawnBlood(true);
                SpawnBlood(true);
                SpawnBlood(true);
            }
            else
            {
                SpawnBlood(false);
                SpawnBlood(false);
                SpawnBlood(false);
                SpawnBlood(false);
                SpawnBlood(false);
                SpawnBlood(false);
            }

            yield return null;
        }

    }

    /// <summary>
    /// Создать лужу под телом
    /// </summary>
    /// <param name="_withParticle"></param>
    private void SpawnBlood(bool _withParticle)
    {
        // The int range is 1 to 99, so y is 0.5 for 49 values and -0.5 for 50; x stays -1.
        int randDirect = Random.Range(1, 100);
        Vector3 direction = new Vector3(-1, 0, 0);

        //случайную небольш сдвиг 
        if (randDirect > 50)
        {
            direction.y = 0.5f;
        }
        else
        {
            direction.y = -0.5f;
        }

        Vector3 spawnPos = new Vector3();
        spawnPos += m_ragdoll.GetPos();
        // Float Random.Range includes both ends, so the puddle lands within one unit of the
        // ragdoll on each axis.
        spawnPos.x += Random.Range(-1, 1f);
        spawnPos.y += Random.Range(-1, 1f);

        m_bloodManager.SpawnAllBlood(null, spawnPos, direction, 1, true, _withParticle);
    }
}
