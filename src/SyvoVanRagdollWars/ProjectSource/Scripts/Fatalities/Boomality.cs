/*
 * Stages a bombing finish. A turkey flies across the screen in a zig-zag from x = ±20 and drops
 * spinning bombs, but only while it is within 10 units of the centre. Bombs that enter this
 * object's trigger explode and push nearby ragdoll parts. The first torso part caught in a blast
 * breaks the ragdoll and briefly slows the game. The fatality text appears once the turkey passes
 * 30 units in its direction of travel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boomality : MonoBehaviour
{
    [SerializeField]
    GameObject m_textPref;
    [SerializeField]
    GameObject m_turkey;
    [SerializeField]
    GameObject m_bombPref;

    [SerializeField]
    float m_speed = 2;
    [SerializeField]
    [Range(0f, 1f)]
    float m_angle = 0.5f;
    [SerializeField]
    float m_timeToChangeDirection = 0.2f;
    float m_currentTimeToChangeDirection = 0;

    Vector2 m_direction = Vector2.left;
    /// <summary>
    /// Number of drop attempts. Attempts made while the turkey is too far from the centre drop
    /// nothing.
    /// </summary>
    int m_maxBomb = 100;

    List<GameObject> m_bombs = new List<GameObject>();
    List<GameObject> m_explosions = new List<GameObject>();
    FatalityText m_text;

    /// <summary>
    /// m_dir is the smoothed direction that actually moves the turkey. lrp is the lerp factor, and
    /// m_inLrp marks a running blend.
    /// </summary>
    Vector2 m_dir = new Vector2();
    float lrp;
    bool m_inLrp;

    bool grlPlayed = false;
    bool m_ragdollBroken;

    void Start()
    {
        transform.position = Vector3.zero;

        // Integer range 0 to 99, so right is chosen for 51..99 (49%) and left otherwise.
        m_direction = Random.Range(0, 100) > 50 ? Vector2.right : Vector2.left;
        m_direction.y = m_angle;
        m_direction.y *= Random.Range(0, 100) > 50 ? 1f : -1f;

        m_dir = m_direction;

        SetDirection();
        // The turkey starts on the side opposite its heading: heading right places it at x = −20,
        // at a height from 1 to 1.6.
        SetStartPosition();

        StartCoroutine(CrateBombs());

        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0, 7, 0);
        m_text.endPoint = new Vector3(0, 1, 0);
    }

    void Update()
    {
        UpdateFly();

        m_text.Update();
    }

    void UpdateFly()
    {
        m_currentTimeToChangeDirection += Time.deltaTime;
        if (m_currentTimeToChangeDirection >= m_timeToChangeDirection)
        {
            // Every m_timeToChangeDirection seconds the vertical sign flips and the blend restarts
            // from 0.
            m_currentTimeToChangeDirection = 0;
            m_direction.y *= -1;
            m_inLrp = true;
            lrp = 0;
        }

        if (m_inLrp)
        {
            lrp += Time.deltaTime;
            if (lrp > 1)
            {
                lrp = 1;
                m_inLrp = false;
            }
        }

        // lrp grows by one per second, so the blend speeds up as it runs. With a 0.2 s flip
        // interval, lrp only reaches about 0.2, and m_dir may not reach ±m_angle before the next
        // flip.
        m_dir = Vector2.Lerp(m_dir, m_direction, lrp);

        Vector3 pos = m_turkey.transform.position;
        // Both lerp ends share the x component ±1, so the horizontal speed equals m_speed. The
        // vertical part is added on top, since m_dir is not normalised.
        pos += (Vector3)(m_speed * m_dir * Time.deltaTime);
        m_turkey.transform.position = pos;

        // Setting the transform still works on a hidden object, so the turkey keeps moving after
        // it is hidden past 20. At speed 2 it reaches 30 five seconds later, and then the text
        // appears.
        if ((m_direction.x > 0 && m_turkey.transform.position.x > 30) || (m_direction.x < 0 && m_turkey.transform.position.x < -30))
        {
            if (!m_text.isCreated)
                CreateText();
        }

        if (Mathf.Abs(pos.x) > 20)
            m_turkey.SetActive(false);
    }

    IEnumerator CrateBombs()
    {
        // The 100 attempts span 5 to 10 s. At speed 2 the turkey needs 5 s to get from ±20 to ±10,
        // so only the later attempts drop bombs.
        for (int t = 0; t < m_maxBomb; t++)
        {
            CreateBomb();
            yield return new WaitForSeconds(Random.Range(0.05f, 0.1f));
        }
    }

    void CreateBomb()
    {
        //слишком далеко
        if (Mathf.Abs(m_turkey.transform.position.x) > 10)
            return;

        // The chirp plays once, with the first bomb actually dropped.
        if (grlPlayed == false)
        {
            grlPlayed = true;
            SoundManager.PlaySoundWeapon(transform.Find("bombchick/bomb_chick_animation").GetComponent<AudioSource>(),
                WeaponSoundType.M_BOMALITY_GRLGRL,
                1.0f, true, true);
        }

        GameObject bomb = Instantiate(m_bombPref);
        bomb.transform.position = m_turkey.transform.position;
        bomb.name = "bombFatality";

        bomb.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        // Integer Random.Range gives a spin of 10 to 19 degrees per second, with a random sign.
        bomb.GetComponent<Rigidbody2D>().angularVelocity = Random.Range(10, 20) * (Random.Range(0, 100) > 50 ? -1 : 1);

        m_bombs.Add(bomb);
    }

    void SetDirection()
    {
        // Flips the sprite by the sign of x; heading left gives x scale −1.
        m_turkey.transform.localScale = new Vector3(m_direction.x, 1, 1);
    }

    void SetStartPosition()
    {
        m_turkey.transform.position = new Vector3(-m_direction.x * 20, Random.Range(1f, 1.6f), 0);
    }

    /// <summary>
    /// A bomb that enters this trigger explodes here, at the point where it lands.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "bombFatality")
        {
            GameObject bomb = collision.gameObject;

            bomb.transform.Find("mine_holder").gameObject.SetActive(false);
            // Removing the body and collider freezes the bomb in place and stops it from
            // triggering again.
            Destroy(bomb.GetComponent<Rigidbody2D>());
            Destroy(bomb.GetComponent<Collider2D>());
            m_bombs.Remove(bomb);

            Game.instance.decalManager.SpawnExplotionDecal(bomb.transform.position, 0.5f);

            var boom = bomb.transform.Find("boom").gameObject;
            boom.SetActive(true);

            WeaponSound.PlayMineExplosion(bomb.GetComponent<AudioSource>(), 1.0f);

            var the_parts = Game.instance.GetRagdoll().allPart;

            float radius = 1.0f;
            float impuls = 1.0f;

            for (int v = 0; v < the_parts.Count; v++)
            {
                RagdollPart part = the_parts[v];

                // The vector points from the bomb to the part, so the impulse pushes outward. A
                // part 0.6 away gets a push of 1 along that line; a part 1.2 away gets nothing.
                var the_dist = part.GetPosition() - bomb.transform.position;

                if (the_dist.magnitude < radius)
                {
                    part.SetImpuls(the_dist.normalized * impuls);
                    Game.instance.decalManager.SpawnExplotionDecal(bomb.transform.position, 0.5f);

                    DecalManager.instance.SpawnAllBlood(null, part.transform.position, the_dist.normalized, 1, true, true);

                    // Only the first torso part caught in any blast breaks the ragdoll and sets
                    // the game speed to 0.25; ReturnSpeed sets it back to 1.
                    if (!m_ragdollBroken)
                    {
                        if (part.GetPartType() == RagdollPart.T_BODY_0
                            || part.GetPartType() == RagdollPart.T_BODY_1
                            || part.GetPartType() == RagdollPart.T_BODY_2)
                        {
                            m_ragdollBroken = true;

                            part.GetRagdoll().BreakApart();

                            Game.instance.SetSpeed(0.25f);

                            StartCoroutine(ReturnSpeed());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the game speed back to 1 after a 0.5 s wait.
    /// </summary>
    IEnumerator ReturnSpeed()
    {
        yield return new WaitForSeconds(0.5f);
        Game.instance.SetSpeed(1f);
    }

    void CreateText()
    {
        m_text.Create();
        FatalityName.instance.PlayFatalityName(62);
    }

    void OnDestroy()
    {
        // Destroys the bombs still in the list and returns the explosions to their pool.
        m_bombs.ForEach(x => Destroy(x));
        m_bombs.Clear();

        m_explosions.ForEach(x => PoolManager.instance.mineCenterExplosionPool.ReturnObject(x));

        // Stops the remaining drop attempts and any pending ReturnSpeed.
        StopAllCoroutines();
        m_text.Destroy();
    }
}
