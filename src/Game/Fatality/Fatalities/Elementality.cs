/*
 * Drives an elemental-skull finishing move as a chain of timed coroutines, each starting the next.
 * ShowElements reveals the elements one per second, then StartRays, ShowLights, HideElements and
 * ShowEyes follow, and ShowEyes starts ShowMainRay. ShowMainRay aims the main ray at the ragdoll,
 * ties the ragdoll to it with a slider joint, and schedules the rotating phase and DestroyRagdoll.
 * While m_needUpdateMainRay is set, each FixedUpdate turns the ray, pushes the ragdoll along it
 * and leaves fire where the ray meets a wall. DestroyRagdoll scatters the torso, ends the ray and
 * shows the name text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Elementality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_textPref = null;

    [SerializeField]
    private GameObject m_elementsContaner = null;

    [SerializeField]
    private GameObject m_skull = null;

    [SerializeField]
    private GameObject m_mainRay = null;

    /// <summary>
    /// Slider joint linking the ragdoll's main body to the ray while it sweeps; enabled in
    /// ShowMainRay and destroyed in DestroyRagdoll.
    /// </summary>
    [SerializeField]
    private SliderJoint2D m_joint = null;

    /// <summary>
    /// Turn rate in degrees per second, added to m_currentAngle each physics step.
    /// </summary>
    [SerializeField]
    private float m_raySpeed = 10.0f;
    [SerializeField]
    private List<GameObject> m_eyes = new List<GameObject>();
    [SerializeField]
    private List<GameObject> m_lights = new List<GameObject>();
    [SerializeField]
    private List<GameObject> m_rays = new List<GameObject>();
    [SerializeField]
    private List<GameObject> m_elements = new List<GameObject>();

    [SerializeField]
    private GameObject m_wallFx = null;

    [SerializeField]
    private GameObject m_fireOnWallFx = null;
    /// <summary>
    /// Wall fires spawned so far; only the latest one is used to space new ones.
    /// </summary>
    private List<GameObject> m_firesOnWall = new List<GameObject>();

    public AudioClip m_endAttack;
    public AudioClip m_magicOk;
    public AudioClip m_skulRedyOk;
    public AudioClip m_name;

    /// <summary>
    /// Built in Start and updated every FixedUpdate, which Unity runs only after Start.
    /// </summary>
    private FatalityText m_text = null;
    private bool m_needUpdateMainRay = false;
    /// <summary>
    /// Ray direction in degrees from +x, seeded from the initial aim in ShowMainRay and advanced
    /// while rotating.
    /// </summary>
    private float m_currentAngle = 0.0f;
    private AudioSource m_audioSource = null;
    private AudioSource m_magicFX = null;

    private void Start()
    {
        transform.position = new Vector3();

        m_skull.transform.position = new Vector3(0.0f, 0.8f, 0.0f);

        m_eyes.ForEach(x => { x.gameObject.SetActive(false); });
        m_lights.ForEach(x => { x.SetActive(false); });
        m_rays.ForEach(x => { x.SetActive(false); });

        m_mainRay.SetActive(false);

        m_joint.enabled = false;

        m_wallFx.SetActive(false);

        // The text travels from y = 7 down to y = 1 once Create is called in DestroyRagdoll.
        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0.0f, 7.0f, 0.0f);
        m_text.endPoint = new Vector3(0.0f, 1.0f, 0.0f);

        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
        StartCoroutine(ShowElements());

        m_magicFX = transform.Find("magicFX").GetComponent<AudioSource>();

        // Bumps fatality counter 72 and refreshes the background's counters only if a
        // GameBackground object exists.
        GameSave.IncFatalityCounter(72);
        if (GameObject.Find("GameBackground"))
            GameObject.Find("GameBackground")
                .GetComponent<GameBackground>()
                .UpdateFatalityCounters();
    }

    private void FixedUpdate()
    {
        m_text.Update();
        UpdateMainRay();
    }

    private void UpdateMainRay()
    {
        if (m_needUpdateMainRay)
        {
            Ragdoll rag = Game.instance.GetRagdoll();

            // Inside FixedUpdate deltaTime is the physics step: with 0.02 s and 10 degrees per
            // second the ray turns 0.2 degrees per step; the degrees are converted to radians to
            // build its unit direction.
            m_currentAngle += m_raySpeed * Time.deltaTime;
            m_mainRay.transform.right = new Vector3(Mathf.Cos((Mathf.PI / 180.0f) * m_currentAngle), 
                                                    Mathf.Sin((Mathf.PI / 180.0f) * m_currentAngle));
            // Pushes the ragdoll's main body outward along the ray every step.
            rag.mainBody.SetImpuls(m_mainRay.transform.right * 3.0f);

            m_wallFx.transform.position = rag.GetPos();
            // The wall effect follows the ragdoll and tilts by the ray angle plus 180 degrees.
            m_wallFx.transform.eulerAngles = new Vector3(180.0f + m_currentAngle,
                                                         m_wallFx.transform.eulerAngles.y,
                                                         m_wallFx.transform.eulerAngles.z);

            // Casts up to 20 units along the ray, hitting only the walls layer.
            int layerMask = LayerMask.GetMask("walls");
            RaycastHit2D hit2d = Physics2D.Raycast(m_mainRay.transform.position,
                                                  m_mainRay.transform.right,
                                                  20,
                                                  layerMask);

            if (hit2d.collider)
            {
                if (m_firesOnWall.Count == 0)
                {
                    AddFireOnWall(hit2d.point, hit2d.normal);
                }
                else
                {
                    var distance = Vector3.Distance(m_firesOnWall[m_firesOnWall.Count - 1].transform.position,
                                                    hit2d.point);
                    // A new fire is added only once the hit point is more than 0.75 from the last
                    // fire, so fires trail along the wall instead of stacking.
                    if (distance > 0.75f)
                    {
                        AddFireOnWall(hit2d.point, hit2d.normal);
                    }
                }
            }

            rag.ElementalityAllFX();
        }
    }

    private void AddFireOnWall(Vector3 position, Vector3 normal)
    {
        var fire = Instantiate(m_fireOnWallFx,
                               position,
                               m_fireOnWallFx.transform.rotation,
                               null) as GameObject;

        // The exact comparisons match only axis-aligned normals (up, left, down, right); any other
        // normal keeps the prefab's rotation.
        if (normal.x == 0.0f && normal.y == 1.0f)
        {
            fire.transform.eulerAngles = new Vector3(0, 180.0f, 90.0f);
        }
        else if (normal.x == -1 && normal.y == 0.0f)
        {
            fire.transform.eulerAngles = new Vector3(0, 180.0f, 0.0f);
        }
        else if (normal.x == 0.0f && normal.y == -1.0f)
        {
            fire.transform.eulerAngles = new Vector3(0, 180.0f, -90.0f);
        }
        else if (normal.x == 1.0f && normal.y == 0.0f)
        {
            fire.transform.eulerAngles = new Vector3(0, 180.0f, -180.0f);
        }

        m_firesOnWall.Add(fire);
    }

    //Показыаем элементы
    private IEnumerator ShowElements()
    {
        // All elements start hidden and appear one second apart; with N elements the rays start N
        // + 0.5 seconds after Start.
        m_elements.ForEach(x => { x.SetActive(false); });

        for (int i = 0; i < m_elements.Count; i++)
        {
            m_elements[i].SetActive(true);
            yield return new WaitForSeconds(1.0f);
        }

        StartCoroutine(StartRays(0.5f));
    }

    //Показываем глазки
    private void ShowEyes()
    {
        m_audioSource.PlayOneShot(m_skulRedyOk, 1.0f);

        m_eyes.ForEach(x => { x.gameObject.SetActive(true); });

        // The main ray appears two seconds after the eyes.
        StartCoroutine(ShowMainRay(2.0f));
    }

    //Показываем лучи
    private IEnumerator StartRays(float offset)
    {
        yield return new WaitForSeconds(offset);

        m_rays.ForEach(x => { x.SetActive(true); });

        m_magicFX.Play();

        yield return new WaitForSeconds(1.0f);

        StartCoroutine(ShowLights());
    }

    //Активируем молнии пушки 
    private IEnumerator ShowLights()
    {
        // The wait comes before each light, so with N lights the last one lights 0.75 × N seconds
        // after this starts.
        for (int i = 0; i < m_lights.Count; i++)
        {
            yield return new WaitForSeconds(0.75f);
            m_lights[i].SetActive(true);
            m_audioSource.PlayOneShot(m_magicOk, 0.9f);
        }

        StartCoroutine(HideElements(0.75f));
    }

    //Прячим элементы в скелет череп
    private IEnumerator HideElements(float offset)
    {
        yield return new WaitForSeconds(offset);

        for (int i = 0; i < m_elements.Count; i++)
        {
            // Each element gets its hide trigger and its particle emitters are stopped; the rays'
            // emitters are stopped too.
            m_elements[i].GetComponent<Animator>().SetTrigger("hide");
            var systems = m_elements[i].GetComponentsInChildren<ParticleSystem>();
            foreach (var particleSystem in systems)
            {
                particleSystem.Stop();
            }
        }

        for (int i = 0; i < m_rays.Count; i++)
        {
            var systems = m_rays[i].GetComponentsInChildren<ParticleSystem>();
            foreach (var particleSystem in systems)
            {
                particleSystem.Stop();
            }
        }

        // The eyes show at once, and the element container is switched off three seconds later.
        ShowEyes();

        yield return new WaitForSeconds(3.0f);
        m_elementsContaner.SetActive(false);
    }

    //Рассыпаем рэгдолл по комнате
    private IEnumerator DestroyRagdoll(float offset)
    {
        yield return new WaitForSeconds(offset);

        Ragdoll rag = Game.instance.GetRagdoll();

        rag.BreakApart();

        RagdollPart body0 = rag.GetPartByType(RagdollPart.T_BODY_0);
        RagdollPart body1 = rag.GetPartByType(RagdollPart.T_BODY_1);
        RagdollPart body2 = rag.GetPartByType(RagdollPart.T_BODY_2);

        // The outer torso pieces get a unit push toward the middle piece, and the middle piece
        // gets an upward push.
        body0.SetImpuls((body1.GetPosition() - body0.GetPosition()).normalized);
        body2.SetImpuls((body1.GetPosition() - body2.GetPosition()).normalized);
        body1.SetImpuls(Vector2.up);

        ParticleSystem[] ps = m_mainRay.GetComponentsInChildren<ParticleSystem>();

        // Removing the joint frees the ragdoll from the ray, and clearing the flag stops
        // UpdateMainRay from turning and pushing.
        Destroy(m_joint);
        m_needUpdateMainRay = false;
        HandyFunctions.StopPS(m_wallFx);

        for (int i = 0; i < ps.Length; i++)
        {
            ps[i].Stop();
        }

        // Stops whatever the source is playing, such as the attack sound started in PlaySound,
        // before the end clip.
        m_audioSource.Stop();

        m_audioSource.PlayOneShot(m_endAttack, 0.7f);

        yield return new WaitForSeconds(1.0f);
        
        m_text.Create();
        m_audioSource.PlayOneShot(m_name, 1.0f);

        // Achievement 67 is opened only if it is not open yet.
        if (!GameSave.IsSteamAchievementOpened(67))
        {
            GameSave.OpenSteamAchievement(67, 0, 0, true, true);
        }
    }

    //Показываем основной луч, который в конце будет разваливаться
    private IEnumerator ShowMainRay(float offset)
    {
        yield return new WaitForSeconds(offset);

        StartCoroutine(PlaySound(0.25f));

        // Initial aim is the unit vector from the ray to the ragdoll; its angle from +x seeds
        // m_currentAngle.
        Vector2 vec = (Game.instance.GetRagdollPos() - m_mainRay.transform.position).normalized;
        m_mainRay.transform.right = vec;
        m_mainRay.SetActive(true);

        m_currentAngle = HandyFunctions.AngleBetweenVector(Vector2.right, m_mainRay.transform.right);

        m_joint.enabled = true;
        m_joint.connectedBody = Game.instance.GetRagdoll().mainBody.rigidbody;

        // From here rotation begins after 0.6 s and the ragdoll scatters after 4 s, so the ray
        // sweeps for about 3.4 s.
        StartCoroutine(DestroyRagdoll(4.0f));

        StartCoroutine(NeedUpdateMainRay(0.6f));
    }

    //Луч продолжает вращаться
    private IEnumerator NeedUpdateMainRay(float offset)
    {
        yield return new WaitForSeconds(offset);

        m_wallFx.SetActive(true);
        m_wallFx.transform.position = Game.instance.GetRagdoll().GetPos();
        m_needUpdateMainRay = true;
    }

    //Играем звук
    private IEnumerator PlaySound(float offset)
    {
        yield return new WaitForSeconds(offset);
        // Sets up the attack sound on the source, then starts it 0.1 s later.
        SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.FIRE_DRAGON_START_ATTACK, 1.0f, true, true);
        m_audioSource.PlayDelayed(0.1f);
    }

    //На всякий стопаем корутины
    private void OnDestroy()
    {
        // Cancels any pending step of the chain if the object is destroyed early.
        StopAllCoroutines();
    }
}
