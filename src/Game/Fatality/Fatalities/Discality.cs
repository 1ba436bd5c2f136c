/*
 * Runs the disco-speaker finishing move. Start centres the object and puts two speakers 2.5 units
 * to either side of the ragdoll's main body and 0.6 below it. It also freezes the three torso
 * parts and moves the disco into the fatality layer. Update polls the speaker animation's end
 * flag; once it is set, the audio switches to idle and Shake starts jittering the torso with a
 * growing amplitude, spawning blood each step. When the amplitude reaches 0.2, the ragdoll is
 * broken apart and ReturnTimeSpeed restores normal speed and creates the name text.
 */
using System.Collections;
using UnityEngine;

public class Discality : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated by CreateText after the shake ends.
    /// </summary>
    [SerializeField]
    private GameObject m_text;

    private Game m_game = null;
    private DecalManager m_bloodManager = null;

    private GameObject m_speaker0 = null;
    private GameObject m_speaker1 = null;

    private Ragdoll m_ragdoll = null;
    private RagdollPart m_body0 = null;
    private RagdollPart m_body1 = null;
    private RagdollPart m_body2 = null;

    /// <summary>
    /// End-of-animation flag from speaker0; Update polls it and resets it so each end signal starts
    /// only one Shake.
    /// </summary>
    private AttackEnded m_speakerEndAnim = null;

    protected AudioSource _audioSource;

    private bool m_needShake = false;
    /// <summary>
    /// Sign of the next horizontal offset, flipped every shake step so the parts oscillate.
    /// </summary>
    private int m_direction = 1;
    /// <summary>
    /// Per-step horizontal offset, growing by 0.002 each step: from 0.1 it reaches about 0.18 after
    /// 40 steps and about 0.2 after 50.
    /// </summary>
    private float m_shakeRatio = 0.1f;

    private void Start()
    {
        transform.position = new Vector3();

        m_game = GameObject.Find("Game").GetComponent<Game>();
        m_ragdoll = m_game.GetRagdoll();
        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

        m_speaker0 = transform.Find("speaker0").gameObject;
        m_speaker1 = transform.Find("speaker1").gameObject;

        m_speaker0.transform.position = new Vector3(m_ragdoll.mainBody.GetPosition().x - 2.5f,
                                                    m_ragdoll.mainBody.GetPosition().y - 0.6f,
                                                    0.0f);
        m_speaker1.transform.position = new Vector3(m_ragdoll.mainBody.GetPosition().x + 2.5f,
                                                    m_ragdoll.mainBody.GetPosition().y - 0.6f,
                                                    0.0f);
                                         
        m_speakerEndAnim = m_speaker0.GetComponent<AttackEnded>();

        m_body0 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
        m_body1 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_1);
        m_body2 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_2);

        // Zero velocity and zero gravity hold the torso in place for the shake, and the higher
        // angular drag damps spinning; BreakeRagdoll undoes all three.
        m_body0.rigidbody.velocity = new Vector2();
        m_body1.rigidbody.velocity = new Vector2();
        m_body2.rigidbody.velocity = new Vector2();

        m_body0.rigidbody.gravityScale = 0.0f;
        m_body1.rigidbody.gravityScale = 0.0f;
        m_body2.rigidbody.gravityScale = 0.0f;

        m_body0.rigidbody.angularDrag = 3.0f;
        m_body1.rigidbody.angularDrag = 3.0f;
        m_body2.rigidbody.angularDrag = 3.0f;

        // Lets the Shake loop run once started; cleared when the amplitude limit is reached.
        m_needShake = true;

        // Вырубаем диско и включаем всем объектам на сцене слой fatality
        BaseWeapon.SetLayerRecursively(GameObject.Find("PlacementGrid").gameObject
                                                 .GetComponent<PlacementGrid>().GetDisco(),
                                                "fatality");
        GameObject.Find("PlacementGrid").gameObject.GetComponent<PlacementGrid>().GetDisco()
                                                .GetComponent<Disco>().FurnOffDamageRay();


        _audioSource = this.gameObject.GetComponentInChildren<AudioSource>();
        FatalitySound.PlayFatalitySound(FatalitySoundType.DISCALITY_SHOW, _audioSource, 1.0f, true, 1.0f);
    }

    private void Update()
    {
        // Разламываем рэгдолл после того как он долетает до спикера 
        if ((m_speakerEndAnim != null) && (m_speakerEndAnim.IsEnded()))
        {
            FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.DISCALITY_IDLE, 0.8f, false, 1.0f);
            FatalitySound.PlayFatalitySound(FatalitySoundType.DISCALITY_FLESH, _audioSource, 1.0f, false, 0.4f);
            // Without this reset, Update would see the flag again next frame and launch another
            // Shake coroutine.
            m_speakerEndAnim.Reset();
            StartCoroutine(Shake());
        }
    }

    // Трясем рэгдолл, чтобы у него отлетели ноги/головы и т.п., чтобы выглядело, словно дискотека его пережевывает
    private IEnumerator Shake()
    {
        while (m_needShake)
        {
            // Parts 0 and 2 move one way and part 1 the opposite way, so the middle piece is
            // wrenched against its neighbours each step.
            var pos = m_body0.rigidbody.position;
            pos.x += m_shakeRatio * m_direction;
            m_body0.rigidbody.position = pos;

            pos = m_body1.rigidbody.position;
            pos.x += m_shakeRatio * m_direction * -1;
            m_body1.rigidbody.position = pos;

            pos = m_body2.rigidbody.position;
            pos.x += m_shakeRatio * m_direction;
            m_body2.rigidbody.position = pos;

            m_direction *= -1;
            // Example: after roughly 40 steps the offset passes 0.18 and time slows to 0.25; about
            // 10 steps later it passes 0.2 and the loop ends.
            m_shakeRatio += 0.002f;

            SpawnBlood();
            // The slow-down is requested only while the game runs at normal speed and is in the
            // fatality state.
            if (m_shakeRatio >= 0.18f && m_game.m_timeSpeed == 1.0f && Game.state == "fatality")
            {
                Game.instance.SetSpeed(0.25f);
            }
            if (m_shakeRatio >= 0.2f)
            {
                m_needShake = false;
                BreakeRagdoll();
                StartCoroutine(ReturnTimeSpeed());
            }
            // Each step waits 0.01 s before the next, so the loop ends only through the 0.2 limit.
            yield return new WaitForSeconds(0.01f);
        }
    }

    // При тряске спавним пул крови
    private void SpawnBlood()
    {
        // The integer overload excludes the upper bound, so rand is 1..99; 51..99 tilt the blood
        // upward and 1..50 downward.
        int rand = Random.Range(1, 100);

        Vector3 initialDir = new Vector3(-1.0f, 0.0f, 0.0f);

        if (rand > 50)
            initialDir.y = +0.5f;
        else
            initialDir.y = -0.5f;

        Vector3 pos;

        pos = new Vector3();
        pos += m_ragdoll.GetPos();
        pos.x += Random.Range(-0.2f, +0.2f);
        pos.y += Random.Range(-0.2f, +0.2f);
        // A tight spray within 0.2 of the ragdoll, then a wider one within 1.5 with a random size
        // of 1 to 2.
        m_bloodManager.SpawnAllBlood(null, pos, initialDir, 1.0f, false, true);

        pos = new Vector3();
        pos += m_ragdoll.GetPos();
        pos.x += Random.Range(-1.5f, +1.5f);
        pos.y += Random.Range(-1.5f, +1.5f);
        m_bloodManager.SpawnAllBlood(null, pos, initialDir, Random.Range(1.0f, 2.0f), true, false);
    }

    // Разваливаем рэгдолл
    private void BreakeRagdoll()
    {
        m_ragdoll.BreakApart();

        // Gravity returns and angular drag is cleared so the pieces fall and spin freely, each
        // with a random impulse whose components lie in -1..1.
        m_body0.rigidbody.gravityScale = 1.0f;
        m_body1.rigidbody.gravityScale = 1.0f;
        m_body2.rigidbody.gravityScale = 1.0f;

        m_body0.rigidbody.angularDrag = 0.0f;
        m_body1.rigidbody.angularDrag = 0.0f;
        m_body2.rigidbody.angularDrag = 0.0f;

        m_body0.SetImpuls(new Vector2(Random.Range(-1.0f, +1.0f), Random.Range(-1.0f, +1.0f)));
        m_body1.SetImpuls(new Vector2(Random.Range(-1.0f, +1.0f), Random.Range(-1.0f, +1.0f)));
        m_body2.SetImpuls(new Vector2(Random.Range(-1.0f, +1.0f), Random.Range(-1.0f, +1.0f)));
    }

    // Создание текста
    private void CreateText()
    {
        // The text is placed at the origin, and the name announcement uses the disco weapon's id.
        GameObject text = Instantiate(m_text) as GameObject;
        text.transform.position = new Vector3();
        FatalityName.instance.PlayFatalityName(WeaponManager.WEAPON_DISCO);
    }

    // Возвращаемся в обычный таймспид
    private IEnumerator ReturnTimeSpeed()
    {
        // Gives the broken pieces a quarter second at the slowed speed before it is restored.
        yield return new WaitForSeconds(0.25f);
        Game.instance.SetSpeed(1f);
        CreateText();
        Debug.Log("idle set");
        _audioSource.pitch = 1.0f;
    }

    // При окончании отрубаем все корутины
    private void OnDestroy()
    {
        // Stops Shake and ReturnTimeSpeed if the object is destroyed mid-sequence, so they do not
        // touch released parts.
        StopAllCoroutines();
    }
}
