/*
 * Runs the spring fatality: a spring pushes the ragdoll's main body along one axis, in a direction
 * chosen by where the spring sits, until the spring animation reports it has finished; then the
 * body is broken apart and blood is spawned. The spawner must call SetSpring and then Init. Init
 * places this object and the body from the spring's grid placement, and the Freez coroutine adds a
 * decaying impulse every frame while m_needImpulse holds. Update polls the AttackEnded script each
 * frame, and once it reports the end, BreakRagdoll clears that flag, which ends the impulse loop,
 * and releases the body's constraints.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Fatality Внутренние пружины.
/// </summary>
public class Springality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_word;

    /// <summary>
    /// Set by SetSpring. Init, Freez and SpawnBlood all read its GridElement placement, so it must
    /// be set before Init runs.
    /// </summary>
    private GameObject m_spring;     // пружина в глюку                                   
    private Rigidbody2D m_mainBody;
    private AttackEnded m_attackEnded;

    private Vector2 m_direction;      // направление импульса пружин  
    /// <summary>
    /// Starting strength of each per-frame impulse in Freez. Freez lowers it by 0.2 a frame while
    /// it is above 0.3, so from 5 it reaches about 0.2 after 24 frames and stays there.
    /// </summary>
    private float m_impulse = 5; // величина импулься пружины
    /// <summary>
    /// Cleared only by BreakRagdoll, which is what ends the Freez loop.
    /// </summary>
    private bool m_needImpulse = true;  // создавать импульс или нет
    private Ragdoll m_ragdoll;
    private DecalManager m_bloodManager; // менеджер создания лужи бллад

    protected AudioSource _audioSource;


    /// Use this for initialization
    private void Start()
    {
        // найти скринт аниматора
        m_attackEnded = this.transform.Find("spring_holder").Find("spring_animation_holder").gameObject.GetComponent<AttackEnded>();
        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        m_ragdoll = GameObject.Find("ragdoll").GetComponent<Ragdoll>();

        _audioSource = gameObject.GetComponent<AudioSource>();
        FatalitySound.PlayFatalitySound(FatalitySoundType.SPRINGALITY_HIT, _audioSource, 1, true, 1);

        // The destruction sound follows the hit sound after 0.3 seconds.
        StartCoroutine(StartDestructionSound());
    }

    private IEnumerator StartDestructionSound()
    {

        yield return new WaitForSeconds(0.3f);

        FatalitySound.PlayFatalitySound(FatalitySoundType.SPRINGALITY_DESTRUCTION, _audioSource, 1, true, 1);


    }

    void OnDestroy()
    {
        // Stops the delayed sound, the word and the impulse coroutines started on this object.
        StopAllCoroutines();

    }

    /// <summary>
    /// Устанавливаем пружину
    /// </summary>
    /// <param name="_spring"></param>
    public void SetSpring(GameObject _spring)
    {
        m_spring = _spring;
    }

    /// <summary>
    /// Расчитать направленее отлетания и позицию
    /// </summary>
    public void Init()
    {
        // Init relies on SetSpring having run, because m_spring is read right below.
        m_mainBody = GameObject.Find("Game").GetComponent<Game>().GetRagdoll().mainBody.gameObject.GetComponent<Rigidbody2D>();

        Vector3 pos = m_spring.transform.position;
        int rotateZ = 0;
        Vector2 mainBodyPos = new Vector2();

        // Placement picks the push direction, this object's rotation, a one-unit offset of the
        // spring art and the body's rotation. The body keeps its own coordinate on the push axis
        // and is lined up with the shifted spring on the other. Example: a spring at (3,4) with
        // placement 1 puts this object at (4,4) and the body at x 4 with its own y, rotated 90. If
        // the placement is none of 1 to 4, no case runs, the direction stays zero and the body is
        // moved to (0,0).
        switch (m_spring.GetComponent<GridElement>().GetMyPlacement())
        {
            case 1: //сверху
                m_direction.Set(0, 1);
                transform.eulerAngles = new Vector3(0, 0, 90);
                pos.x += 1;
                rotateZ = 90;
                mainBodyPos.Set(pos.x, pos.y);
                mainBodyPos.y = m_mainBody.position.y;
                break;
            case 4: //снизу
                m_direction.Set(0, -1);
                transform.eulerAngles = new Vector3(0, 0, 270);
                pos.x -= 1;
                rotateZ = 90;
                mainBodyPos.Set(pos.x, pos.y);
                mainBodyPos.y = m_mainBody.position.y;
                break;
            case 2: //правая
                m_direction.Set(1, 0);
                transform.eulerAngles = new Vector3(0, 0, 0);
                pos.y -= 1;
                rotateZ = 180;
                mainBodyPos.Set(pos.x, pos.y);
                mainBodyPos.x = m_mainBody.position.x;
                // Only the side placements set onWalls on the animator.
                transform.Find("spring_holder").Find("spring_animation_holder").gameObject.GetComponent<Animator>().SetBool("onWalls", true);
                break;
            case 3: //левая
                m_direction.Set(-1, 0);
                transform.eulerAngles = new Vector3(0, 0, 180);
                pos.y -= 1;
                rotateZ = 180;
                mainBodyPos.Set(pos.x, pos.y);
                mainBodyPos.x = m_mainBody.position.x;
                transform.Find("spring_holder").Find("spring_animation_holder").gameObject.GetComponent<Animator>().SetBool("onWalls", true);
                break;
        }

        // Дернуть аниматор атаки 
        transform.Find("spring_holder").Find("spring_animation_holder").gameObject.GetComponent<Animator>().SetTrigger("attack");

        transform.position = pos;

        // The body is made kinematic so MovePosition and MoveRotation place it exactly; Freez
        // turns physics back on one frame later.
        m_mainBody.isKinematic = true;
        m_mainBody.MovePosition(mainBodyPos);
        m_mainBody.MoveRotation(rotateZ);

        StartCoroutine(Freez());
        StartCoroutine(CreateWord());

    }

    private IEnumerator CreateWord()
    {
        yield return new WaitForSeconds(1);

        var word = Instantiate(m_word);
        word.transform.position = Vector3.zero;

        FatalitySound.PlayFatalitySound(FatalitySoundType.SPRINGALITY_TEXT, null, 1, true, 1);
        FatalityName.instance.PlayFatalityName(1);

    }

    /// <summary>
    /// Пока жив прикладывать к телу импульс пружин
    /// </summary>
    /// <returns></returns>
    private IEnumerator Freez()
    {
        // Waits one frame so the kinematic move from Init takes effect before the body is
        // released.
        yield return null;

        m_mainBody.isKinematic = false;

        // Top and bottom springs push along Y, so X is frozen; side springs push along X, so Y is
        // frozen. Rotation is frozen in both cases.
        if (m_spring.GetComponent<GridElement>().GetMyPlacement() == 1 || m_spring.GetComponent<GridElement>().GetMyPlacement() == 4)
        {
            m_mainBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }
        else
        {
            m_mainBody.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        }

        while (m_needImpulse)
        {
            // Added every frame, so the body keeps accelerating along m_direction until
            // BreakRagdoll stops the loop.
            m_mainBody.AddForce(m_direction * m_impulse, ForceMode2D.Impulse);

            if (m_impulse > 0.3f)
            {
                m_impulse -= 0.2f;
            }

            yield return null;
        }
    }

    private void Update()
    {
        UpdateEndAttack();
    }

    /// <summary>
    /// Пружины закончились, разваливим тушку
    /// </summary>
    private void UpdateEndAttack()
    {
        // Resetting right after the check makes BreakRagdoll run once per reported end instead of
        // every frame.
        if (m_attackEnded.IsEnded())
        {
            m_attackEnded.Reset();
            BreakRagdoll();
        }
    }

    // Разваливает тушку на три части для плавного вылетания браслет
    private void BreakRagdoll()
    {
        Ragdoll ragdoll = m_ragdoll;
        ragdoll.BreakApart();

        // Ends the Freez loop and frees the body so the broken parts can fly in any direction.
        m_needImpulse = false;
        m_mainBody.constraints = RigidbodyConstraints2D.None;

        // Head
        Vector2 impuls = new Vector2(Random.Range(-1, 2), Random.Range(-1, 2));
        // Random.Range with ints excludes the upper bound, so each axis is -1, 0 or 1 and the
        // strength is 2 or 3. When both axes are 0, the normalized vector is zero and that part
        // gets no push.
        ragdoll.GetPartByType(RagdollPart.T_BODY_0).SetImpuls(impuls.normalized * Random.Range(2, 4));

        // Hands
        impuls.Set(Random.Range(-1, 2), Random.Range(-1, 2));
        ragdoll.GetPartByType(RagdollPart.T_BODY_1).SetImpuls(impuls.normalized * Random.Range(2, 4));

        impuls.Set(Random.Range(-1, 2), Random.Range(-1, 2));
        ragdoll.GetPartByType(RagdollPart.T_BODY_2).SetImpuls(impuls.normalized * Random.Range(2, 4));


        //Генерим кровищу
        for (int i = 0; i < 10; i++)
        {
            // Ten passes of two calls give 20 blood spawns, all with particles.
            SpawnBlood(true);
            SpawnBlood(true);
        }

    }

    /// <summary>
    /// Создать лужу под телом
    /// </summary>
    /// <param name="_withParticle"></param>
    private void SpawnBlood(bool _withParticle)
    {
        //случайную небольш сдвиг
        int randDirect = Random.Range(1, 100);
        // Random.Range(1, 100) gives 1 to 99, so y is 0.5 for 51 to 99 (49 values) and -0.5 for 1
        // to 50 (50 values); x is always -1.
        Vector3 direction = new Vector3(-1, 0, 0);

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

        // Scatter is wide along the spring's face and narrow across it (0 to 0.5, one side only).
        // Top and bottom springs spread x by -1 to 1, and side springs spread y.
        switch (m_spring.GetComponent<GridElement>().GetMyPlacement())
        {
            case 1: //сверху
                spawnPos.x += Random.Range(-1, 1f);
                spawnPos.y += Random.Range(0, 0.5f);
                break;
            case 4: //снизу
                spawnPos.x += Random.Range(-1, 1f);
                spawnPos.y += Random.Range(0, 0.5f);
                break;
            case 2: //правая
                spawnPos.x += Random.Range(0, 0.5f);
                spawnPos.y += Random.Range(-1, 1f);
                break;
            case 3: //левая
                spawnPos.x += Random.Range(0, 0.5f);
                spawnPos.y += Random.Range(-1, 1f);
                break;
        }

        m_bloodManager.SpawnAllBlood(null, spawnPos, direction, 1, true, _withParticle);
    }
}
