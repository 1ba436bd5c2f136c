/*
 * Runs a teleport-to-dungeon fatality. Start hides the scene, both teleports and the name letters,
 * then opens the achievement and updates the fatality counters. Update damps the ragdoll's
 * sideways motion; once it is nearly still, the first teleport opens under it over a temporary
 * floor with a gap. When FunalityTeleportSensor calls SetCameraFollow, a FixedUpdate swing drives
 * the body down and a timer starts the fade to black. At full black the scene swaps: only the
 * three body parts stay visible, the second teleport opens and receives them, the letters appear
 * one by one, and the fade reverses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Funality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_name;
    [SerializeField]
    private GameObject m_scene;
    [SerializeField]
    private GameObject m_teleportationScene;
    [SerializeField]
    private GameObject m_teleport1;
    [SerializeField]
    private GameObject m_teleport2;
    [SerializeField]
    private SpriteRenderer m_fade;
    [SerializeField]
    private Animator m_goblinAnim;
    [SerializeField]
    private AudioSource m_nameAudiosource;
    [SerializeField]
    private AudioSource m_windAudiosource;

    /// <summary>
    /// Set by ShowText; until then Update leaves the letters alone.
    /// </summary>
    private bool m_updateName = false;
    private FatalityText m_text;
    private bool m_needUpdateFade;
    private bool m_needUpdateReverseFade;
    /// <summary>
    /// Seconds from SetCameraFollow until the fade to black starts.
    /// </summary>
    private float m_teleportationTime = 3f;
    /// <summary>
    /// Seconds the screen stays fully black before the reverse fade begins.
    /// </summary>
    private float m_reverseFadeOffset = 1f;
    /// <summary>
    /// True until UpdateRagdoll has brought the main body almost to rest sideways.
    /// </summary>
    private bool m_needUpdateRagdoll = true;

    private Ragdoll m_ragdoll;
    private GameObject m_floor;
    private List<RagdollPart> m_parts;
    private bool m_updateTeleportation = false;

    void Start()
    {
        transform.position = Vector3.zero;
        m_scene.SetActive(false);
        m_teleportationScene.SetActive(false);
        m_teleport1.SetActive(false);
        m_teleport2.SetActive(false);
        // Hides every letter; each one shows itself again in FunalityLetter.Appear.
        for(int i = 0; i < m_name.transform.childCount; i++)
        {
            m_name.transform.GetChild(i).gameObject.SetActive(false);
        }
        m_ragdoll = Game.instance.GetRagdoll();
        m_parts = m_ragdoll.allPart;

        // The achievement opens only if not already open, but the counter is increased on every
        // run.
        if (!GameSave.IsSteamAchievementOpened(GameSave.HM_Funality))
        {
            GameSave.OpenSteamAchievement(GameSave.HM_Funality, 0, 0, true, true);
        }

        GameSave.IncFatalityCounter(75);
        if (GameObject.Find("GameBackground"))
        {
            GameObject.Find("GameBackground").GetComponent<GameBackground>().UpdateFatalityCounters();
        }
    }

    void Update()
    {
        UpdateFading();
        UpdateRagdoll();
        if (m_updateName)
        {
            for(int i = 0; i < m_name.transform.childCount; i++)
            {
                m_name.transform.GetChild(i).gameObject.GetComponent<FunalityLetter>().MUpdate(Time.deltaTime);
            }
        }
    }

    void FixedUpdate()
    {
        UpdateTeleportation();
    }

    private void UpdateTeleportation()
    {
        if (m_updateTeleportation)
        {
            // In FixedUpdate Time.deltaTime returns the fixed step, so the wind fades in over
            // about one second and out the same way.
            m_windAudiosource.volume += Time.deltaTime;
            if (m_windAudiosource.volume > 1f)
            {
                m_windAudiosource.volume = 1f;
            }
            m_teleportationScene.transform.position = m_ragdoll.mainBody.transform.position;
            Rigidbody2D body = m_ragdoll.mainBody.rigidbody;
            // Turns back at x = ±0.4 only while still heading outward, and resets vel so each
            // swing builds from zero; with a 0.02 s fixed step vel changes by 0.04 per step. The y
            // of -30 is set every step.
            if (body.position.x > 0.4f && dir > 0)
            {
                dir = -1;
                vel = 0;
            }
            else if (body.position.x < -0.4f && dir < 0)
            {
                dir = 1;
                vel = 0;
            }
            vel += dir * Time.fixedDeltaTime * 2;
            body.velocity = new Vector2(vel, -30f);
        }
        else
        {
            if (m_windAudiosource.volume > 0)
            {
                m_windAudiosource.volume -= Time.deltaTime;
            }
        }
    }

    private void UpdateFading()
    {
        // The fade sprite follows the camera every frame at z = -2, so it covers the view wherever
        // the camera is.
        Vector3 pos = MainCamera.instance.transform.position;
        pos.z = -2f;
        m_fade.transform.position = pos;
        if (m_needUpdateFade)
        {
            if (m_fade.color.a < 1f)
            {
                Color col = m_fade.color;
                // Alpha rises 1 per second, so black is reached about 1 s after the fade starts.
                col.a += Time.deltaTime;
                if (col.a >= 1f)
                {
                    col.a = 1f;
                    m_needUpdateFade = false;
                    m_needUpdateReverseFade = true;
                    EndTeleporting();
                    ShowScene();
                    HideParts();
                    m_teleportationScene.SetActive(false);
                    ShowTeleport2();
                }
                m_fade.color = col;
            }
        }
        if (m_needUpdateReverseFade)
        {
            // Holds black for m_reverseFadeOffset seconds (1 s), then lowers alpha at 1 per
            // second.
            m_reverseFadeOffset -= Time.deltaTime;
            if (m_reverseFadeOffset < 0f)
            {
                if (m_fade.color.a > 0f)
                {
                    Color col = m_fade.color;
                    col.a -= Time.deltaTime;
                    if (col.a <= 0f)
                    {
                        col.a = 0f;
                        m_needUpdateReverseFade = false;
                    }
                    m_fade.color = col;
                }
            }
        }
    }

    /// <summary>
    /// Swing state for UpdateTeleportation: the direction sign and the current horizontal speed.
    /// </summary>
    float dir = 1;
    float vel = 1;

    private void UpdateRagdoll()
    {
        if (m_needUpdateRagdoll)
        {
            // Sideways speed is multiplied by 0.7 each frame; from 5 it falls below 0.2 after 10
            // frames, and then the first teleport opens once.
            if (Mathf.Abs(m_ragdoll.mainBody.rigidbody.velocity.x) > 0.2f)
            {
                Vector2 vel = m_ragdoll.mainBody.rigidbody.velocity;
                vel.x *= 0.7f;
                m_ragdoll.mainBody.rigidbody.velocity = vel;
            }
            else
            {
                ShowTeleport1();
                m_needUpdateRagdoll = false;
            }
        }

        // Limits the falling speed of every part to 10 per second each frame; rising and sideways
        // speeds are left unchanged.
        for(int i = 0; i < m_parts.Count; i++){
            Vector3 vel = m_parts[i].rigidbody.velocity;
            if (vel.y < -10f)
            {
                vel.y = -10f;
            }
            m_parts[i].rigidbody.velocity = vel;
        }
    }

    private void ShowTeleport1()
    {
        m_teleport1.SetActive(true);
        Vector3 pos = m_ragdoll.GetPos();
        pos.y = -4.15f;
        m_teleport1.transform.position = pos;
        // The temporary floor is built before the wall floor is removed, so the ragdoll stays
        // supported.
        CreateFloor();
        WallManager.DestroyFloor();
    }

    private void ShowTeleport2()
    {
        m_teleport2.SetActive(true);
        m_teleport2.transform.Find("frontPart").GetComponent<TeleportFronPart>().SetAsDungeon();
        StartCoroutine(TeleportRagdoll());
        // The temporary floor is swapped back for the wall floor, the ceiling is hidden, the walls
        // shift 0.3 down and the swing stops.
        m_floor.SetActive(false);
        WallManager.ShowFloor();
        WallManager.HideCeiling();
        WallManager.MoveWalls(new Vector2(0f, -0.3f));
        m_updateTeleportation = false;
    }

    private IEnumerator TeleportRagdoll()
    {
        // After 1.5 s the three body parts are placed 2 units above the second teleport with zero
        // velocity.
        yield return new WaitForSeconds(1.5f);
        RagdollPart body0 = m_ragdoll.GetPartByType(6);
        RagdollPart body1 = m_ragdoll.GetPartByType(7);
        RagdollPart body2 = m_ragdoll.GetPartByType(8);
        body0.rigidbody.position = m_teleport2.transform.position + Vector3.up * 2f;
        body1.rigidbody.position = m_teleport2.transform.position + Vector3.up * 2f;
        body2.rigidbody.position = m_teleport2.transform.position + Vector3.up * 2f;
        body0.rigidbody.velocity = Vector3.zero;
        body1.rigidbody.velocity = Vector3.zero;
        body2.rigidbody.velocity = Vector3.zero;
        SoundManager.PlaySoundWeapon(m_nameAudiosource, WeaponSoundType.M_PORTAL, 0.5f, true);
        StartCoroutine(ShowText());
        StartCoroutine(GoblinShock());
    }

    private IEnumerator GoblinShock()
    {
        yield return new WaitForSeconds(1f);
        m_goblinAnim.SetTrigger("shock");
    }

    private IEnumerator ShowText()
    {
        yield return new WaitForSeconds(3f);
        m_updateName = true;
        for (int i = 0; i < m_name.transform.childCount; i++)
        {
            // Init gives each letter a random delay; from here on Update counts those delays down
            // through MUpdate.
            m_name.transform.GetChild(i).gameObject.GetComponent<FunalityLetter>().Init();
        }
        yield return new WaitForSeconds(1f);
        m_nameAudiosource.Play();
    }

    private void HideParts()
    {
        for (int i = 0; i < m_parts.Count; i++)
        {
            // Hides every part except the three body parts.
            if (m_parts[i].GetPartType() != RagdollPart.T_BODY_0 &&
                m_parts[i].GetPartType() != RagdollPart.T_BODY_1 &&
                m_parts[i].GetPartType() != RagdollPart.T_BODY_2)
            {
                m_parts[i].HideSprite();
            }
        }
    }

    private void CreateFloor()
    {
        m_floor = new GameObject();
        m_floor.transform.SetParent(transform);
        m_floor.transform.position = m_teleport1.transform.position;
        BoxCollider2D collider = m_floor.AddComponent<BoxCollider2D>();
        BoxCollider2D collider1 = m_floor.AddComponent<BoxCollider2D>();
        // The first box spans x -20.7 to -0.7 and the second 1.1 to 21.1 from the first teleport,
        // leaving a 1.8-unit gap above it for the ragdoll to fall through.
        collider.size = new Vector2(20f, 1f);
        collider.offset = new Vector2(-10.7f, -0.65f);
        collider1.size = new Vector2(20f, 1f);
        collider1.offset = new Vector2(11.1f, -0.65f);
    }

    private IEnumerator EndTeleportingOffset()
    {
        yield return new WaitForSeconds(m_teleportationTime);
        m_needUpdateFade = true;
    }

    private void EndTeleporting()
    {
        m_teleport1.SetActive(false);
        // The camera may be gone, because this method is also reached from OnDestroy.
        if (MainCamera.instance != null)
        {
            MainCamera.instance.needUpdatePosInFunality = false;
            MainCamera.instance.ResetCameraPosition();
            GUIManager.instance.SetGUIPosOnCamera();
            Vector3 pos = MainCamera.instance.transform.position;
            pos.z = -2f;
            m_fade.transform.position = pos;
        }
        m_teleportationScene.SetActive(false);
    }

    private void ShowScene()
    {
        m_scene.SetActive(true);
    }

    private IEnumerator UpdateTeleportatioOffset()
    {
        yield return new WaitForSeconds(0.3f);
        m_updateTeleportation = true;
        m_windAudiosource.Play();
    }

    public void SetCameraFollow(bool val)
    {
        // Called from FunalityTeleportSensor; the swing starts after 0.3 s and the fade after
        // m_teleportationTime seconds.
        m_teleportationScene.SetActive(true);
        MainCamera.instance.needUpdatePosInFunality = val;
        StartCoroutine(EndTeleportingOffset());
        StartCoroutine(UpdateTeleportatioOffset());
        SoundManager.PlaySoundWeapon(m_nameAudiosource, WeaponSoundType.M_PORTAL, 0.5f, true);
    }

    private void OnDestroy()
    {
        // Clears the camera follow flag and stops pending coroutines, so no step of the sequence
        // fires after destruction.
        EndTeleporting();
        StopAllCoroutines();
    }
}
