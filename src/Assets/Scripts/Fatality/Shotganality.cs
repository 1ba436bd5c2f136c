/*
 * Plays a shotgun finishing sequence on the game's ragdoll and then lets the player shoot a
 * laughing dog. Start caches the body, gun and dog, stops the three torso parts and slows the
 * game. SetImpulsTo then throws the body toward the origin, and ShowGun brings in the gun,
 * mirrored when the body is right of centre. Shoot restarts itself every 0.3 s, firing until the
 * ammo runs out, and then shows the dog and its text. A click or gamepad press while the dog
 * laughs retargets the aim and runs ShootAtDog, which starts a short blood burst and a delayed
 * laugh. UpdateAim turns the gun toward the current target every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Shotganality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_bulletHole = null;
    [SerializeField]
    private GameObject m_text = null;
    //==================================
    private RagdollPart m_mainBody = null;
    private GameObject m_gun = null;
    private Animator m_gunAnim = null;
    private Animator m_dogAnim = null;
    /// <summary>
    /// Direction is +1 while the body starts at or left of x = 0 and -1 when it starts to the
    /// right. It mirrors the gun's scale and position and adds an extra 60° to the aim angle.
    /// </summary>
    private int m_direction = 1;
    /// <summary>
    /// Each shot decrements the ammo, and the remaining count names the bullet-hole child to show,
    /// so three shots reveal children "2", "1" and "0" in that order.
    /// </summary>
    private int m_ammo = 3;
    /// <summary>
    /// The aim target starts as the main body and is replaced by the dog's "targetForGun" child
    /// after the click.
    /// </summary>
    private GameObject m_target = null;
    /// <summary>
    /// This flag is true only from the moment the dog appears until the first click, so the dog can
    /// be shot only once.
    /// </summary>
    private bool m_isDogLaugh = false;
    private Vector3 m_dir = Vector3.zero;
    private Ragdoll m_ragdoll = null;
    private DecalManager m_bloodManager = null;
    private AudioSource _audioSourceGun;
    private AudioSource _audioSourceDog;

    //==================================
	
	private void Start ()
    {
        Game game = GameObject.Find("Game").GetComponent<Game>();
        m_ragdoll = game.GetRagdoll();
        m_mainBody = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
        m_gun = transform.Find("shotgunality_gun").gameObject;
        m_gunAnim = m_gun.GetComponent<Animator>();
        GameObject dog = transform.Find("shotgunality_dog").gameObject;
        m_dogAnim = dog.GetComponent<Animator>();

        _audioSourceGun = m_gun.GetComponent<AudioSource>();
        _audioSourceDog = dog.GetComponent<AudioSource>();

        // The torso parts are stopped here, and the impulse from SetImpulsTo is applied one frame
        // later.
        m_mainBody.rigidbody.velocity = Vector3.zero;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).rigidbody.velocity = Vector3.zero;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).rigidbody.velocity = Vector3.zero;

        // Both coroutines start together. The impulse fires after one frame and the gun after 0.1
        // s, and the gun coroutine starts the shooting chain.
        StartCoroutine(SetImpulsTo());
        StartCoroutine(ShowGun());

        // A body exactly at x = 0 keeps direction +1.
        if (m_mainBody.GetPosition().x > 0)
        {
            m_direction = -1;
        }

        m_target = m_mainBody.gameObject;
        Game.instance.SetSpeed(0.4f);

        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
    }
	
	private void Update ()
    {
        UpdateAim();
        UpdateController();
    }

    private void UpdateController()
    {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD)
        {
            return;
        }

        // Holding the button calls this on every frame, but OnMouseDown clears m_isDogLaugh on the
        // first call, so only the first press counts.
        if (Controller.GetButton(0))
        {
            OnMouseDown();
        }
    }

    /// <summary>
    /// Unity calls this for mouse clicks on this object's collider, and UpdateController also calls
    /// it for the gamepad.
    /// </summary>
    private void OnMouseDown()
    {
        if (!m_isDogLaugh)
        {
            return;
        }
        m_isDogLaugh = false;
        StartCoroutine(LookAtDog());
    }

    private IEnumerator SetImpulsTo()
    {
        yield return null;
        Vector3 dirToCenter = Vector3.zero - m_mainBody.GetPosition();
        dirToCenter.Normalize();

        // Vertical pull is weighted four times the horizontal. A body at (4, -3) normalizes to
        // (-0.8, 0.6), becomes (-0.4, 1.2) here, and after the ×1.5 below gives (-0.6, 1.8).
        dirToCenter.x *= 0.5f;
        dirToCenter.y *= 2f;

        m_mainBody.SetImpuls(dirToCenter * 1.5f);
        Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_1).SetImpuls(dirToCenter * 1.5f);
        Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_2).SetImpuls(dirToCenter * 1.5f);
    }

    private IEnumerator ShowGun()
    {
        yield return new WaitForSeconds(0.1f);

        m_gun.SetActive(true);
        FatalitySound.PlayFatalitySound(FatalitySoundType.SHOTGUNALITY_SHOW, _audioSourceGun);
        // Both the x scale and the world x are multiplied by the direction. With -1, a gun at x =
        // 5 moves to x = -5 and faces the other way.
        m_gun.transform.localScale = new Vector3(m_gun.transform.localScale.x * m_direction, m_gun.transform.localScale.y, m_gun.transform.localScale.z);
        m_gun.transform.position = new Vector3(m_gun.transform.position.x * m_direction, m_gun.transform.position.y, m_gun.transform.position.z);

        StartCoroutine(Shoot());
    }

    private void UpdateAim()
    {
        // Once the body passes x = 6 on the side the gun faces, the aim stops updating and the gun
        // keeps its last angle.
        if (m_direction == 1 && m_mainBody.GetPosition().x > 6f)
        {
            return;
        }
        if (m_direction == -1 && m_mainBody.GetPosition().x < -6f)
        {
            return;
        }

        // The vector points from the target to the gun. A target straight left of the gun gives
        // (1, 0) and an angle of 0°, which becomes 60°, or 120° when mirrored.
        m_dir = m_gun.transform.position - m_target.transform.position;
        m_dir.Normalize();

        float angle = Mathf.Atan2(m_dir.y, m_dir.x) * Mathf.Rad2Deg;
        angle += 60f;
        if (m_direction == -1)
        {
            angle += 60f;
        }
        m_gun.transform.eulerAngles = new Vector3(m_gun.transform.eulerAngles.x, m_gun.transform.eulerAngles.y, angle);
    }

    /// <summary>
    /// Each call waits 0.3 s and then either fires and starts a new call, or, with no ammo left,
    /// brings in the dog. With 3 ammo the shots fall 0.3, 0.6 and 0.9 s after the gun appears, and
    /// the dog appears at 1.2 s.
    /// </summary>
    private IEnumerator Shoot(bool _atDog = false)
    {
        yield return new WaitForSeconds(0.3f);
        if (m_ammo > 0)
        {
            m_ammo--;
            m_gun.transform.Find("shotgunality_shotgun").gameObject.GetComponent<Animator>().SetTrigger("shoot");

            GameObject hole = GameObject.Instantiate(m_bulletHole);
            hole.transform.Find(m_ammo.ToString()).gameObject.SetActive(true);
            hole.transform.position = m_mainBody.GetPosition();
            FatalitySound.PlayFatalitySound(FatalitySoundType.SHOTGUNALITY_SHOOT, _audioSourceGun);

            StartCoroutine(Shoot());
        }
        else
        {
            m_dogAnim.gameObject.SetActive(true);
            FatalitySound.PlayFatalitySound(FatalitySoundType.SHOTGUNALITY_SHOW_DOG, _audioSourceDog);
            // The dog's laugh keeps looping on its own source until ShootAtDog stops that source.
            FatalitySound.SetIdleSound(_audioSourceDog, FatalitySoundType.SHOTGUNALITY_DOG_HIHI, 0.6f, true, 1f);

            // Normal game speed comes back as soon as the dog appears, so the player shoots at
            // full speed.
            Game.instance.SetSpeed(1f);
            m_isDogLaugh = true;
            StartCoroutine(CreateText());
        }
    }

    private IEnumerator LookAtDog()
    {
        yield return null;
        // Retargeting makes UpdateAim swing the gun toward the dog from the next frame on.
        m_target = m_dogAnim.gameObject.transform.Find("targetForGun").gameObject;
        StartCoroutine(ShootAtDog());
    }

    private IEnumerator ShootAtDog()
    {
        // WaitForSeconds(0f) still yields, so the shot and the dog's reaction each land at least
        // one frame later.
        yield return new WaitForSeconds(0f);
        m_gun.transform.Find("shotgunality_shotgun").gameObject.GetComponent<Animator>().SetTrigger("shoot");
        FatalitySound.PlayFatalitySound(FatalitySoundType.SHOTGUNALITY_SHOOT, _audioSourceGun);

        yield return new WaitForSeconds(0f);
        m_dogAnim.SetTrigger("shoot");
        Achievement75.Progress();
        if (_audioSourceDog != null && _audioSourceDog.isPlaying)
        {
            _audioSourceDog.Stop();
        }

        StartCoroutine(SpawnBood());
        StartCoroutine(EvilLaugh());
    }

    private IEnumerator EvilLaugh()
    {
        yield return new WaitForSeconds(0.7f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.SHOTGUNALITY_LAUGH_EVIL, _audioSourceGun);
    }

    /// <summary>
    /// The counter is never reset, so the blood loop spawns 10 times in total, one per frame.
    /// </summary>
    private int m_countBlood = 0;
    private IEnumerator SpawnBood()
    {
        while (m_countBlood < 10)
        {
            yield return null;
            m_countBlood++;

            // The int overload returns 1 to 99. Values 51 to 99 aim the blood up and values 1 to
            // 50 aim it down.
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
            
            // The skin is switched to Dummy only for the spawn call below, and the previous skin
            // is restored in the same frame.
            SkinEnum oldSkin = SkinManager.instance.skinType;
            SkinManager.instance.SetSkin(SkinEnum.Dummy);

            Vector3 pos = new Vector3();
            pos += m_ragdoll.GetPos();
            pos.x += UnityEngine.Random.Range(-0.4f, 0.4f);
            pos.y += UnityEngine.Random.Range(0.4f, 0.4f);
            // Blood is emitted from the dog's child "GameObject (3)" toward the aim vector, with a
            // random value between 0.8 and 1.
            GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(null, m_dogAnim.gameObject.transform.Find("GameObject (3)").position, aim, UnityEngine.Random.Range(0.8f, 1f), true, false);

            SkinManager.instance.SetSkin(oldSkin);
        }
    }

    private IEnumerator CreateText()
    {
        // The title appears 1 s after the dog does, together with fatality name 19.
        yield return new WaitForSeconds(1f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.SHOTGUNALITY_SHOW_TEXT);
        GameObject text = GameObject.Instantiate(m_text) as GameObject;
        text.transform.position = Vector3.zero;
        FatalityName.instance.PlayFatalityName(19);
    }

    private void OnDestroy()
    {
        // Stops the shot chain, the blood loop and any pending text if the object is destroyed
        // partway through.
        StopAllCoroutines();
    }

}
