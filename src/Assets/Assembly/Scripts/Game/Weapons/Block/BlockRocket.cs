/*
 * A homing rocket. Init records a point 2 units against gravity and fetches the ragdoll, so it
 * must run before the first FixedUpdate. FixedUpdate steers first to that point and then at the
 * ragdoll. Touching a living player part explodes it with area damage and impulse, and then it
 * destroys itself.
 */
using UnityEngine;

public class BlockRocket : MonoBehaviour
{
    public GameObject       m_explotionPref;

    private Rigidbody2D     m_body;
    private Ragdoll         m_ragdoll;
    private Vector3         m_upPos = new Vector3();

    public float            m_impulse = 2.0f;
    public float            m_damage = 50.0f;

    public float            m_rotationSpeed = 2;
    public float            m_speed = 10;

    private bool            m_inInitFlight = true;

    public void Init()
    {
        Vector3 offset = (Physics2D.gravity * -1.0f).normalized * 2.0f;
        m_upPos = transform.position + offset;
        m_body = gameObject.GetComponent<Rigidbody2D>();
        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        transform.eulerAngles = new Vector3(0, 0, HandyFunctions.AngleBetweenVector(new Vector2(-1, 0), Physics2D.gravity));
    }

    void FixedUpdate()
    {
        if (m_inInitFlight)
        {
            FollowPos(m_upPos);
            HandyFunctions.DrawCircle(m_upPos, 0.05f, 10, Color.yellow);
        }
        else
        {
            FollowPos(m_ragdoll.GetPos());
        }
    }

    /// <summary>
    /// Turns by at most m_rotationSpeed degrees per physics step, with the sign of the angle from
    /// its forward to pos, and snaps exactly when the angle is smaller; e.g. 10° off with speed 2
    /// turns 2°, while 1.5° off turns 1.5°. Velocity is then m_speed along its local x.
    /// </summary>
    void FollowPos(Vector3 pos)
    {
        Vector3 dir = pos - transform.position;

        // Within 0.05 of the climb point the climb phase ends for good, and later calls steer at
        // the ragdoll.
        if (dir.magnitude < 0.05f && m_inInitFlight)
        {
            m_inInitFlight = false;
        }

        Vector3 fwd = transform.TransformVector(new Vector3(1, 0, 0));
        float angle = HandyFunctions.AngleBetweenVector(fwd, dir);
        float rotationSpeed = m_rotationSpeed * Mathf.Sign(angle);
        if (Mathf.Abs(angle) < Mathf.Abs(m_rotationSpeed))
        {
            rotationSpeed = angle;
        }

        transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + rotationSpeed);
        m_body.velocity = transform.TransformVector(new Vector3(m_speed, 0));
    }

    private void Boom()
    {
        SoundManager.PlayRocketExplosion();
        
        GameObject go = GameObject.Instantiate(m_explotionPref, transform.position, new Quaternion(), null);
        go.SetActive(true);
        
        Functions.ExplotionDamageAndImpulse(m_ragdoll, transform.position, 3, m_impulse, m_damage, 57);

        GameObject.Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Explodes only on a player-tagged part that is not dead, so dead parts are passed
        // through.
        if (collision.gameObject.tag == "Player" && !collision.gameObject.GetComponent<RagdollPart>().isDead)
        {
            Boom();
        }
    }
}
