/*
 * Fireball that first flies to a point one unit along the dragon head's local x axis, then homes
 * in on its target part at 7 units per second; Init must run before the first Update. On impact it
 * either splits an unbroken ragdoll and triggers the slowdown, or pushes an already split part. It
 * then leaves its explosion and sound behind and destroys itself.
 */
using UnityEngine;

public class MSecretalityFireball : MonoBehaviour
{
    [SerializeField]
    private GameObject m_boom;
    [SerializeField]
    private AudioClip m_fireHit;

    private GameObject m_target;
    private GameObject m_dragonHead;
    private AudioSource m_audioSource;
    private bool m_flyToTarget;
    private float m_speed = 7;

    public void Init(GameObject target, GameObject head)
    {
        m_target = target;
        m_dragonHead = head;
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
    }

    private void Update()
    {
        UpdateStartFly();
        UpdateFlyToTarget();
    }

    private void UpdateStartFly()
    {
        // Homing stops if the ragdoll is gone.
        if(!m_flyToTarget || Game.instance.GetRagdoll() == null)
        {
            return;
        }
        Vector3 vec = m_target.transform.position - transform.position;
        vec.Normalize();
        transform.position += vec * Time.deltaTime * m_speed;
        transform.right = vec;
        if(Vector3.Distance(m_target.transform.position, transform.position) < 0.1f)
        {
            // Only the first fireball to arrive finds the ragdoll whole; later ones take the else
            // branch.
            if(!Game.instance.GetRagdoll().isBreaked)
            {
                Game.instance.GetRagdoll().BreakApart();
                Game.instance.GetRagdoll().GetPartByType(6).SetImpuls(-Random.insideUnitCircle.normalized * 0.5f);
                Game.instance.GetRagdoll().GetPartByType(7).SetImpuls(-Random.insideUnitCircle.normalized * 0.5f);
                Game.instance.GetRagdoll().GetPartByType(8).SetImpuls(-Random.insideUnitCircle.normalized * 0.5f);
                Game.instance.GetRagdoll().GetPartByType(6).rigidbody.gravityScale = 0.5f;
                Game.instance.GetRagdoll().GetPartByType(7).rigidbody.gravityScale = 0.5f;
                Game.instance.GetRagdoll().GetPartByType(8).rigidbody.gravityScale = 0.5f;
                m_dragonHead.GetComponentInParent<MSecretality>().SlowDownTime();
            }
            else
            {
                // vec is the flight direction, so the part is pushed onward, and its gravity goes
                // back to 1.
                m_target.GetComponent<RagdollPart>().SetImpuls(vec * 0.5f);
                m_target.GetComponent<RagdollPart>().rigidbody.gravityScale = 1;
            }
            Boom();
            m_audioSource.Play();
            // The sound and explosion are unparented so they outlive this object.
            m_audioSource.transform.parent = null;
            Destroy(gameObject);

            // Destroy takes effect after the current frame, so this line still runs.
            m_target.GetComponent<RagdollPart>().StartBurn(0);
        }
    }

    private void Boom()
    {
        m_boom.transform.SetParent(null);
        m_boom.SetActive(true);
    }

    private void UpdateFlyToTarget()
    {
        if(m_flyToTarget)
        {
            return;
        }
        Vector3 aim = m_dragonHead.transform.TransformPoint(new Vector3(1, 0, 0));
        Vector3 vec = aim - transform.position;
        vec.Normalize();
        transform.position += vec * Time.deltaTime * m_speed;
        if(Vector3.Distance(transform.position, aim) < 0.1f)
        {
            // UpdateStartFly runs first in Update, so homing begins on the frame after this flag
            // is set.
            m_flyToTarget = true;
        }
    }
}
