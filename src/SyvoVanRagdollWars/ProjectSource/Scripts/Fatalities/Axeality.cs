/*
 * Stages an axe-throwing finish on the ragdoll in a fixed sequence. When a torso part first
 * touches this object's trigger, the body is slowed frame by frame. Once it is slow enough, the
 * table rises under the body's x position. When the table stops, a coroutine throws the axes at
 * it. AxealityBlade calls AxeInTable for each axe that lands, which pins the axe and pushes nearby
 * table objects and body parts away. The three bool flags pass control from one phase to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Axeality : MonoBehaviour
{
    [SerializeField]
    GameObject m_textPref;
    [SerializeField]
    GameObject m_table;
    [SerializeField]
    List<GameObject> m_objOnTable = new List<GameObject>();

    [SerializeField]
    ParticleSystem m_mugPS;
    [SerializeField]
    GameObject m_axePref;
    [SerializeField]
    int m_axeCount = 10;
    [SerializeField]
    float m_axeImpulse = 1;
    [SerializeField]
    float m_axeImpulsRadius = 1;

    /// <summary>
    /// Rise speed of the table, in units per second.
    /// </summary>
    float m_speed = 3;

    List<GameObject> m_axes = new List<GameObject>();

    Rigidbody2D m_mainRigBody;
    /// <summary>
    /// m_bodyOnFloor latches on the first torso contact, m_updateStoppingBody runs the damping
    /// phase, and m_updateTablePos runs the table rise that ends by starting the axes.
    /// </summary>
    bool m_updateTablePos;
    bool m_bodyOnFloor;
    bool m_updateStoppingBody;
    float MAX_VOLUME = 0.5f;

    AudioSource m_audioSource;
    
    FatalityText m_text;

    void Start()
    {
        m_mainRigBody = Game.instance.GetRagdoll().mainBody.GetComponent<Rigidbody2D>();
        transform.position = Vector3.zero;

        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0, 7, 0);
        m_text.endPoint = new Vector3(0, 2.5f, 0);

        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();

        // Appending the body parts lets landing axes shove the ragdoll pieces as well as the table
        // props.
        Game.instance.GetRagdoll().allPart.ForEach(x => 
        { m_objOnTable.Add(x.gameObject); }
        );
    }

    // Update is called once per frame
    void Update()
    {
        // Fades the sound in at one volume unit per second and clamps it at MAX_VOLUME; from 0 it
        // reaches 0.5 after half a second.
        if (m_audioSource.volume < MAX_VOLUME)
        {
            m_audioSource.volume += Time.deltaTime;
            if (m_audioSource.volume > MAX_VOLUME)
                m_audioSource.volume = MAX_VOLUME;
        }

        // Damping runs before the table update, so the frame that ends damping also moves the
        // table for the first time.
        UpdateStoppingBody();
        UpdateTable();
        UpdateAxes();

        m_text.Update();
    }

    /// <summary>
    /// Freezes a landed axe and pushes away every listed object that lies within the axe's
    /// box-shaped reach.
    /// </summary>
    public void AxeInTable(GameObject axe)
    {
        var rigBody = axe.GetComponentInChildren<Rigidbody2D>();
        rigBody.velocity = Vector2.zero;
        rigBody.angularVelocity = 0;
        // A static body stops physics from moving the axe again, so it stays stuck where it hit.
        rigBody.bodyType = RigidbodyType2D.Static;

        for (int i = 0;i < m_objOnTable.Count;i++)
        {
            var obj = m_objOnTable[i];

            float the_dist_x = Mathf.Abs(obj.transform.position.x - axe.transform.position.x);
            float the_dist_y = Mathf.Abs(obj.transform.position.y - axe.transform.position.y);

            // This is a box test, not a circle. With radius 1, an object 0.8 to the side and 0.3
            // above is pushed, but one 0.3 to the side and 0.5 above is not.
            if (the_dist_x < m_axeImpulsRadius && the_dist_y < 0.4f)
            {
                var dir = (obj.transform.position - axe.transform.position);
                dir.Normalize();

                // An object without a Rigidbody2D gets one added, so it becomes dynamic from its
                // first nearby hit on.
                Rigidbody2D rigB = obj.GetComponent<Rigidbody2D>();
                if (rigB == null)
                    rigB = obj.AddComponent<Rigidbody2D>(); 

                float power = m_axeImpulse;
                // Player-tagged objects get a tenth of the impulse.
                if (rigB.tag == "Player")
                    power /= 10;

                rigB.AddForce(dir * power, ForceMode2D.Impulse);

                //пустая кружка
                if (obj.name == "m_f_ax_mug")
                {
                    // The pour effect is stopped only while it is still playing, so this runs once
                    // per mug. ps2 is switched on, and particles already in the air keep only 40%
                    // of their remaining lifetime, so 2 s left becomes 0.8 s.
                    ParticleSystem ps = obj.GetComponentInChildren<ParticleSystem>();
                    if (ps.isPlaying == true)
                    {
                        ps.Stop();
                        obj.transform.Find("ps2").gameObject.SetActive(true);

                        // The buffer is sized to the system's maximum, so GetParticles can copy
                        // every living particle.
                        var particles = new ParticleSystem.Particle[ps.main.maxParticles];

                        int aliveParticlesCount = ps.GetParticles(particles);

                        for (int v = 0; v < aliveParticlesCount; v++)
                            particles[v].remainingLifetime *= 0.4f;

                        ps.SetParticles(particles, aliveParticlesCount);

                        particles = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The table follows the ragdoll's x and rises until y reaches -3.6. The flag is cleared in
    /// that same step, so CreateAxes starts exactly once.
    /// </summary>
    void UpdateTable()
    {
        if (!m_updateTablePos)
            return;

        var the_pos = m_table.transform.position;
        the_pos.x = Game.instance.GetRagdoll().mainBody.transform.position.x;

        the_pos.y += m_speed * Time.deltaTime;
        if (the_pos.y >= -3.6f)
        {
            the_pos.y = -3.6f;
            m_updateTablePos = false;

            StartCoroutine(CreateAxes());
        }
        m_table.transform.position = the_pos;
    }
    void UpdateStoppingBody()
    {
        if (m_updateStoppingBody)
        {
            // Velocity shrinks by 10% each frame, not per second. A speed of 5 falls below 0.5
            // after 22 frames, and then the table phase begins.
            if (m_mainRigBody.velocity.magnitude > 0.5f)
            {
                Vector3 vel = m_mainRigBody.velocity;
                vel *= 0.9f;

                m_mainRigBody.velocity = vel;
            }
            else
            {
                m_updateStoppingBody = false;
                m_updateTablePos = true;
            }
        }
    }

    void UpdateAxes()
    {
    }

    /// <summary>
    /// Throws m_axeCount axes one at a time, 0.1 to 0.3 s apart, from x = ±11 toward random points
    /// within 2 units of the table centre.
    /// </summary>
    IEnumerator CreateAxes()
    {
        for (int v = 0; v < m_axeCount; v++)
        {
            GameObject axe = Instantiate(m_axePref);

            m_axes.Add(axe);

            // Integer Random.Range(0, 100) gives 0 to 99, so -1 comes up for 51..99 (49%) and 1
            // otherwise.
            int dir = Random.Range(0, 100) > 50 ? -1 : 1;
            axe.transform.position = new Vector3(11 * dir, Random.Range(0f, 4), 0);
            // Mirrors the axe to face the table; an axe spawned on the right (dir 1) gets x scale
            // -1.
            axe.transform.localScale = new Vector3(-dir, 1, 1);
            axe.name = "axeFatality";

            Vector3 target_position = m_table.transform.position;
            target_position.x = Random.Range(m_table.transform.position.x - 2, m_table.transform.position.x + 2);
            // This value is passed as the horizontal speed to both the throw and the spin, so both
            // use the same flight time.
            float cuv_radius = Random.Range(5, 15f);

            axe.GetComponentInChildren<Rigidbody2D>().AddForce(GetForceForThrow(axe.transform.position, target_position,
                cuv_radius), ForceMode2D.Impulse);

            // Integer Random.Range(3, 6) gives 3, 4 or 5 turns. Multiplying by dir makes axes from
            // opposite sides spin in opposite directions.
            axe.GetComponentInChildren<Rigidbody2D>().angularVelocity = GetRotationVelocity(axe.transform.position, target_position,
                cuv_radius, Random.Range(3, 6)) * dir;

            // The text and fatality name fire when the last axe is thrown, not when it lands.
            if (v == m_axeCount - 1)
                CreateText();

            var the_sprites = axe.GetComponentsInChildren<SpriteRenderer>();
            for (int v1 = 0; v1 < the_sprites.Length; v1++)
                the_sprites[v1].sortingOrder += v;

            yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
        }
    }

    void CreateText()
    {
        m_text.Create();
        FatalityName.instance.PlayFatalityName(43);
    }

    /// <summary>
    /// Uses the range formula speed = sqrt(d·g / sin 2θ) with the angle in degrees, then maps the
    /// (0, Vy, Vz) result into world space through this transform. For d = 10, θ = 45 and g = 9.81,
    /// speed ≈ 9.9. At 0 or 90 degrees the sine is 0, so the speed is infinite.
    /// </summary>
    Vector3 calcBallisticVelocityVector(Vector3 source, Vector3 target, float angle)
    {
        float h = Vector3.Distance(source, target);
        float speed = Mathf.Sqrt(h * -Physics.gravity.y / (Mathf.Sin((float)System.Math.PI / 180 * angle * 2)));
        float Vy = speed * Mathf.Sin((float)System.Math.PI / 180 * angle);
        float Vz = speed * Mathf.Cos((float)System.Math.PI / 180 * angle);
        Vector3 result = new Vector3(0, Vy, Vz);
        Vector3 velocity = transform.TransformVector(result);

        return velocity;
    }

    /// <summary>
    /// Returns the initial velocity that reaches the target after the flight time t = |dx| / speed:
    /// vx = dx/t and vy = dy/t − g.y·t/2. From (11, 2) to (1, −3.6) at speed 10 with g.y = −9.81, t
    /// = 1, so vx = −10 and vy ≈ −0.7. As an Impulse, this is divided by the body's mass.
    /// </summary>
    Vector2 GetForceForThrow(Vector3 source, Vector3 target, float speed)
    {
        Vector3 direction = target - source;
        Vector3 gravity = Physics2D.gravity;
        // If the source and target share x, t is 0 and the divisions below give infinity or NaN.
        float elapsedTime = Mathf.Abs((direction.x) / speed);
        Vector2 vel = Vector2.zero;

        var velv = vel * elapsedTime;

        Vector3 nextTarget = target + new Vector3(velv.x, velv.y);
        Vector2 adjustedDirection = nextTarget - source;

        float elapsedYTime = -(elapsedTime * gravity.y / 2);
        Vector2 result = new Vector3(adjustedDirection.x / elapsedTime, elapsedYTime + adjustedDirection.y / elapsedTime);
        return result;
    }

    //У топоров разное вращение. Цикл, count, random.
    float GetRotationVelocity(Vector3 source, Vector3 target, float speed, int turnCount)
    {
        Vector3 direction = target - source;
        float elapsedTime = Mathf.Abs(direction.x / speed);

        // Spins turnCount − 0.5 full turns during the flight. With 3 turns and t = 1 s, that is
        // 900 degrees per second, or 2.5 turns.
        return 360 * ((float)turnCount - 0.5f) / elapsedTime;
    }

    /// <summary>
    /// Only the first torso part that touches this trigger starts the sequence; m_bodyOnFloor
    /// ignores every later contact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (!m_bodyOnFloor && _collider.gameObject.tag == "Player")
        {
            if (_collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_0 ||
                _collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_1 ||
                 _collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_2)
            {
                m_bodyOnFloor = true;
                m_updateStoppingBody = true;
            }
        }
    }

    void OnDestroy()
    {
        // Stopping the coroutine prevents more axes from spawning after this object is gone.
        StopAllCoroutines();
        m_text.Destroy();
    }
}
