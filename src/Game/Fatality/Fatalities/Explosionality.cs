/*
 * Runs the bomb finishing move through calls from its child components and its own timer. Start
 * shows only the bomb, starts the main audio, opens an achievement and bumps a fatality counter.
 * After StartTimer, Update counts m_timeToBoom down; on expiry it shows the big explosion and
 * calls Boom, which shows the flash and slows the game to 0.1. CreatePlanets then restores speed,
 * swaps the bomb for the planets and hides the ragdoll. Later calls explode the Earth, drop the
 * planets, and show and say the name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explosionality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_bomb = null;

    [SerializeField]
    private GameObject m_bigExplotion = null;

    [SerializeField]
    private GameObject m_planets = null;

    [SerializeField]
    private GameObject m_flash = null;

    [SerializeField]
    private ExplosionalityEarth m_earth = null;

    [SerializeField]
    private List<GameObject> m_planetsObj = new List<GameObject>();

    [Space(10)]
    [Space(10)]
    [SerializeField]
    private float m_timeToBoom = 3.0f;

    [SerializeField]
    private GameObject m_explosion = null;

    private AudioSource m_audioSource;
    private AudioSource m_audioSource2;
    /// <summary>
    /// m_isBoom stops the countdown and guards Boom; m_expShown keeps the big explosion from being
    /// re-activated.
    /// </summary>
    private bool m_isBoom = false;
    private bool m_timerStarted = false;
    private bool m_expShown = false;

    [SerializeField]
    private AudioClip m_name;

    private void Start()
    {
        m_bomb.SetActive(true);
        m_flash.SetActive(false);
        m_explosion.SetActive(false);
        m_bigExplotion.SetActive(false);
        m_planets.SetActive(false);

        transform.position = new Vector3();

        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();

        m_audioSource.Play();

        m_audioSource2 = transform.Find("audioSource2").GetComponent<AudioSource>();

        if (!GameSave.IsSteamAchievementOpened(66))
        {
            GameSave.OpenSteamAchievement(66, 0, 0, true, true);
        }
        GameSave.IncFatalityCounter(74);
        if (GameObject.Find("GameBackground"))
            GameObject.Find("GameBackground")
                .GetComponent<GameBackground>()
                .UpdateFatalityCounters();
    }

    private void Update()
    {
        UpdateTimer();

        // While the game is slowed, the main source fades by 10 per second but never below 0.4; at
        // normal speed the volume is left alone.
        if (Time.timeScale < 1.0f)
        {
            var tempVol = 0.4f;
            if (m_audioSource.volume > tempVol)
            {
                m_audioSource.volume -= Time.deltaTime * 10;
                if (m_audioSource.volume < tempVol)
                    m_audioSource.volume = tempVol;
            }
        }
    }

    //Показвыаем планетки, убираем остальное
    public void CreatePlanets()
    {
        Game.instance.SetSpeed(1.0f);
        m_planets.SetActive(true);
        m_bomb.SetActive(false);
        m_bigExplotion.SetActive(false);

        HideRagdoll();
    }

    //Планета взрывается
    public void PlanetExplosin()
    {
        m_earth.Explosion();
        // The second source starts after a one-second delay.
        transform.Find("audioSource2").GetComponent<AudioSource>().PlayDelayed(1.0f);
    }

    //Запускаем таймер для подрыва бомбы
    public void StartTimer()
    {
        m_timerStarted = true;
    }

    //Роняем планеты
    public void DropPlanets()
    {
        m_planetsObj.ForEach(x => { x.GetComponent<ExplosionalityPlanet>().Drop(); });
    }

    //Проигрываем анимацию написания имени фаталити
    public void ShowName()
    {
        transform.Find("name_anim").GetComponent<Animator>().SetTrigger("show");
        StartCoroutine(NameBoom());
    }

    private IEnumerator NameBoom()
    {
        // Ten mine-explosion sounds, 0.1 s apart, play alongside the name animation.
        for (int i = 0; i < 10; i++)
        {
            WeaponSound.PlayMineExplosion(m_audioSource2);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void SayName()
    {
        m_audioSource2.PlayOneShot(m_name);
    }

    public void PlayDisco()
    {
        SoundManager.SetIdleSound(m_audioSource, WeaponSoundType.DISCO_IDLE, 0.3f);
    }

    #region Private section
    //В случае, если таймер запущен, отсчитываем время до подрыва
    private void UpdateTimer()
    {
        if (m_timerStarted && !m_isBoom)
        {
            m_timeToBoom -= Time.deltaTime;

            // Example: from 3 s at 60 fps the count drops below zero after about 180 frames; in
            // that frame the big explosion shows and Boom runs.
            if (m_timeToBoom < 0.0f && !m_expShown)
            {
                m_bigExplotion.SetActive(true);
                m_expShown = true;
            }

            if (m_timeToBoom <= 0.0f)
            {
                // Clamped at zero; Boom sets m_isBoom, so UpdateTimer does nothing afterwards.
                m_timeToBoom = 0.0f;
                Boom();
            }
        }
    }

    //В случае если давно пора шарахнуть, так и сделаем, заодно замедлим таймспид
    private void Boom()
    {
        if (!m_isBoom)
        {
            m_isBoom = true;
            m_flash.SetActive(true);

            Game.instance.SetSpeed(0.1f);
        }
    }

    //Скрываем рэгдолл
    private void HideRagdoll()
    {
        // The ragdoll is deactivated, not destroyed.
        Game.instance.GetRagdoll().gameObject.SetActive(false);
    }

    //На всякий стопаем корутины
    private void OnDestroy()
    {
        StopAllCoroutines();
    }
    #endregion
}
