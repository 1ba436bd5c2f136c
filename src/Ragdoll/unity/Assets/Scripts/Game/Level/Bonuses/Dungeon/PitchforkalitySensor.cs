/*
 * Handles a thrown pitchfork's first collision. A hit on the floor plays a ground sound. A hit on
 * an object tagged Player parents the pitchfork to that part, picks a blood skin, spawns blood,
 * breaks the ragdoll on a torso hit and reports to the owning Pitchforkality. In every case it
 * then stops the trail, turns the collider into a trigger and removes the rigidbody so the
 * pitchfork stays where it landed.
 */
using UnityEngine;

public class PitchforkalitySensor : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer m_blood = null;

    Pitchforkality m_pitchforkality;
    bool m_collided;
    TrailRenderer m_trail;
    AudioSource m_audioSource;
    void Start()
    {
        m_trail = transform.Find("trail").GetComponent<TrailRenderer>();
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first contact counts; any later contact returns here.
        if(m_collided)
        {
            return;
        }

        m_collided = true;
        if (collision.gameObject.name == "floor")
        {
            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.M_SPEAR_HIT_GROUND, 1f, true, true);
        }
        else if(collision.gameObject.tag == "Player")
        {
            transform.parent = collision.gameObject.transform;
            // The int overload of Random.Range excludes its maximum, so skinIndex is 1 or 2 and
            // the animator's lvl becomes 2 or 3.
            int skinIndex = Random.Range(1, 3);

            GetComponentInChildren<Animator>().SetInteger("lvl", skinIndex + 1);
            m_blood.sprite = SkinManager.instance.skin.GetDungeonPitchfork4Sprites()[skinIndex];
            for(int i = 0; i < 2; ++i)
            {
                DecalManager.instance.SpawnAllBlood(null, collision.transform.position, Quaternion.Euler(0f, 0f, Random.Range(-45, 45)) * Vector3.up, 1f, true, true);
            }

            // Assumes every collider tagged Player carries a RagdollPart.
            int partType = collision.gameObject.GetComponent<RagdollPart>().GetPartType();
            if (partType == RagdollPart.T_BODY_0 || partType == RagdollPart.T_BODY_1 ||
                partType == RagdollPart.T_BODY_2)
            {
                Game.instance.GetRagdoll().BreakApart();
            }
            // Requires SetPitchforkality to have run first, which CreatePitchfork does right after
            // instantiating.
            m_pitchforkality.PitchforkStuck();

            SoundManager.PlaySpikeAttack(m_audioSource, 0.5f);
        }

        m_trail.emitting = false;
        GetComponent<CircleCollider2D>().isTrigger = true;
        Destroy(transform.GetComponent<Rigidbody2D>());
    }

    public void SetPitchforkality(Pitchforkality p)
    {
        m_pitchforkality = p;
    }
}
