/*
 * Plays the wheel fatality on the game's ragdoll. The body sprites first fade in, and only then is
 * the animator turned on. Meanwhile the ragdoll's main body is dragged with a wobble toward
 * m_body's position, and its rotation is steered upright. Once it arrives close enough and level,
 * the body is frozen and the door closes. A coroutine then shows blood, fades in the lights and
 * finally brings up the fatality text and name. Update drives all these stages every frame and
 * also steps the text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wheelality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_textPref;
    [SerializeField]
    private GameObject m_blood;
    [SerializeField]
    private Animator m_mainAnim;
    [SerializeField]
    private GameObject m_body;
    [SerializeField]
    private ParticleSystem m_psBlood0;
    [SerializeField]
    private ParticleSystem m_psBlood1;
    /// <summary>
    /// Scales the pull toward the target inside the velocity formula.
    /// </summary>
    [SerializeField]
    private float m_dragSpeed = 2;
    [SerializeField]
    private List<SpriteRenderer> m_lights = new List<SpriteRenderer>();
    [SerializeField]
    private List<SpriteRenderer> m_bodySprites = new List<SpriteRenderer>();
    [SerializeField]
    private List<ParticleSystem> m_bloodsPSSprite = new List<ParticleSystem>();

    /// <summary>
    /// Amplitude and frequency of the sine wobble added to the drag velocity.
    /// </summary>
    [SerializeField]
    float amplitude = 5;
    [SerializeField]
    float frequency = 1;
    private float elapsedTime;
    private Rigidbody2D m_mainBody;
    /// <summary>
    /// Set once the body reaches its target; after that UpdateDragBody does nothing.
    /// </summary>
    private bool m_inPlace;
    private FatalityText m_text;
    private float m_finalLightsAlpha;
    private bool m_needShowLight = false;
    private bool m_needShow = true;
    /// <summary>
    /// Ramps from 0 to 1 over two seconds, so the drag starts gently.
    /// </summary>
    private float m_speedMul;
    private ParticleSystem m_magic;
    private Vector3 m_targetPos = Vector2.zero;
    private float m_targetPosSpeed = 0.5f;
    /// <summary>
    /// Points of the dragged body's path, drawn as debug lines. The target stays last because new
    /// points are inserted before it.
    /// </summary>
    List<Vector3> m_testPoint = new List<Vector3>();
    AudioSource m_audioSource;
    private Vector3 m_startPos = Vector3.zero;
    private bool m_magicSoundStarted = false;

    // Use this for initialization
    void Start()
    {
        m_mainBody = Game.instance.GetRagdoll().mainBody.gameObject.GetComponent<Rigidbody2D>();
        transform.position = new Vector3(0, -1.9f, 0);
        m_targetPos = m_body.transform.position;
        // Without gravity the parts follow the drag instead of sagging.
        Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_0).SetGravityScale(0);
        Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_1).SetGravityScale(0);
        Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_2).SetGravityScale(0);

        // Every light gets the first light's colour with alpha 0, so the list must not be empty
        // and the lights fade in together.
        m_finalLightsAlpha = m_lights[0].color.a;
        Color col = m_lights[0].color;
        col.a = 0;
        m_lights.ForEach(x => x.color = col);

        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0, 7, 0);
        m_text.endPoint = new Vector3(0, 2, 0);

        // Replaces the serialized list with all sprites under m_body, which then start fully
        // transparent.
        m_bodySprites = new List<SpriteRenderer>(m_body.transform.GetComponentsInChildren<SpriteRenderer>());

        for (int i = 0; i < m_bodySprites.Count; i++)
        {
            Color col1 = m_bodySprites[i].color;
            col1.a = 0;
            m_bodySprites[i].color = col1;
        }

        // Kept off until UpdateShow finds every body sprite fully visible.
        m_mainAnim.enabled = false;
        m_testPoint.Add(m_mainBody.position);
        m_testPoint.Add(m_targetPos);
        m_startPos = m_mainBody.position;

        m_magic = transform.Find("magic").GetComponent<ParticleSystem>();
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
        SetBloodColor();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateShow();
        UpdateShowLight();
        UpdateDragBody();
        m_text.Update();

        for (int i = 0; i < m_testPoint.Count - 1; i++)
        {
            Debug.DrawLine(m_testPoint[i], m_testPoint[i + 1], Color.red);
        }
    }

    private void SetBloodColor()
    {
        var main = m_psBlood0.main;
        // Both particle systems take the skin's blood colour. m_psBlood1 also swaps its two
        // texture-sheet sprites for skin sprites.
        main.startColor = SkinManager.instance.skin.GetWheelalityBloodColor();
        main = m_psBlood1.main;
        main.startColor = SkinManager.instance.skin.GetWheelalityBloodColor();
        var texMod = m_psBlood1.textureSheetAnimation;
        texMod.SetSprite(0, SkinManager.instance.skin.GetAxeSprites(0)[2]);
        texMod.SetSprite(1, SkinManager.instance.skin.GetSpringSprites(false, 0)[0]);

        for (int i = 0; i < m_bloodsPSSprite.Count; i++)
        {
            main = m_bloodsPSSprite[i].main;
            main.startColor = SkinManager.instance.skin.GetWheelalityBloodColor();
            texMod = m_bloodsPSSprite[i].textureSheetAnimation;
            texMod.SetSprite(0, SkinManager.instance.skin.GetWheelalityBlood());
            texMod.SetSprite(1, SkinManager.instance.skin.GetWheelalityBlood());
        }
    }

    private void UpdateDragBody()
    {
        if (m_inPlace)
        {
            return;
        }

        Vector3 moveDir = (m_targetPos - m_mainBody.transform.position);

        float dst = moveDir.magnitude;

        // Closer than 2 units, the direction is rescaled to length 2, so the pull does not fade
        // near the target. For example, 0.5 units away still pulls as if 2 away.
        if (dst < 2)
        {
            moveDir = moveDir.normalized * 2;
        }

        Vector3 captonDir = Vector3.one;
        elapsedTime += Time.deltaTime;
        // The wobble adds the same sine term to x, y and z. The result is scaled by frame time
        // times 45 and by the ramp-up factor.
        m_mainBody.velocity = (moveDir * m_dragSpeed + captonDir * amplitude * Mathf.Sin(frequency * elapsedTime)) * Time.deltaTime * 45 * m_speedMul;

        m_speedMul += Time.deltaTime / 2;

        if(m_speedMul > 1)
        {
            m_speedMul = 1;
        }

        m_testPoint.Insert(m_testPoint.Count - 1, m_mainBody.position);
        // The body's local up in world space; the magic effect sits 0.2 units below the body along
        // it.
        Vector2 worldAngle = m_mainBody.transform.TransformVector(new Vector2(0, 1));
        m_magic.transform.position = m_mainBody.position - worldAngle * 0.2f;

        if (!m_magicSoundStarted)
        {
            m_magicSoundStarted = true;
            SoundManager.PlaySoundWeapon(transform.Find("magic/audioSource").GetComponent<AudioSource>(), WeaponSoundType.WHEEL_MAGIC, 0.7f, false);
        }

        // Beyond 10 degrees from world up, angular velocity is the angle times 120 times frame
        // time. For example, 30 degrees at 1/60 s gives 60. Within 10 degrees rotation is stopped.
        float angle = HandyFunctions.AngleBetweenVector(worldAngle, new Vector2(0.0f, 1.0f));

        if (Mathf.Abs(angle) > 10)
        {
            m_mainBody.angularVelocity = angle * 120 * Time.deltaTime;
        }
        else
        {
            m_mainBody.angularVelocity = 0;
        }

        // Arrival needs both closeness within 0.3 units and zero angular velocity, which the
        // branch above sets only when the body is within 10 degrees of upright.
        if (Vector2.Distance(m_mainBody.position, m_targetPos) < 0.3f && m_mainBody.angularVelocity == 0)
        {
            m_inPlace = true;
            m_mainBody.velocity = Vector2.zero;
            // A static body no longer moves, so the body stays locked in place for the door
            // animation.
            m_mainBody.bodyType = RigidbodyType2D.Static;
            CloseDoor();
            m_magic.Stop();
            transform.Find("magic/audioSource").GetComponent<AudioSource>().Stop();
            SoundManager.PlaySoundWeapon(transform.Find("magic/audioSource").GetComponent<AudioSource>(), WeaponSoundType.WHEEL_MAGIC_END, 1, true, true);
        }

        Debug.DrawLine(m_mainBody.position, m_targetPos);
    }

    private void CloseDoor()
    {
        m_mainAnim.SetTrigger("closing");
        StartCoroutine(StartBlood());
    }

    private IEnumerator StartBlood()
    {
        // Waits 0.6 s after the closing trigger before blood and lights, then a further 2 s before
        // the text and name.
        yield return new WaitForSeconds(0.6f);
        m_blood.SetActive(true);
        SoundManager.PlaySoundWeapon(transform.Find("audioSource").GetComponent<AudioSource>(), WeaponSoundType.WHEEL_BLOOD);
        m_needShowLight = true;
        yield return new WaitForSeconds(2);
        m_text.Create();
        FatalityName.instance.PlayFatalityName(WeaponManager.WEAPON_M_WHEEL);
    }

    private void UpdateShowLight()
    {
        if (!m_needShowLight)
        {
            return;
        }

        for (int i = 0; i < m_lights.Count; i++)
        {
            Color col = m_lights[i].color;
            // Each frame adds 0.05 alpha, reaching full after 20 frames. All lights started at the
            // same alpha, so they arrive together.
            col.a += 0.05f;

            if (col.a >= 1)
            {
                col.a = 1;
                m_needShowLight = false;
            }

            m_lights[i].color = col;
        }
    }

    private void UpdateShow()
    {
        if (!m_needShow)
        {
            return;
        }

        bool isAllShow = true;

        for (int i = 0; i < m_bodySprites.Count; i++)
        {
            Color col = m_bodySprites[i].color;
            // Each frame adds 0.02 alpha, so a sprite that starts at 0 is fully shown after 50
            // frames.
            col.a += 0.02f;
            m_bodySprites[i].color = col;

            if (col.a >= 1)
            {
                col.a = 1;
                m_bodySprites[i].color = col;
                continue;
            }

            isAllShow = false;
        }

        // An empty sprite list counts as fully shown straight away.
        if (isAllShow)
        {
            m_needShow = false;
            m_mainAnim.enabled = true;
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        // The text object is released when this object is destroyed.
        m_text.Destroy();
    }
}
