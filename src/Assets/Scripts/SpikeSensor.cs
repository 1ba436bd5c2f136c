/*
 * A trigger under a Spikes object that passes live player parts entering or leaving it to the
 * parent's StartAttack and EndAttack. Both events are ignored while the ragdoll hangs, unless it
 * hangs from an attack drone, a jumping balloon or a throwable weapon.
 */
using UnityEngine;

public class SpikeSensor : MonoBehaviour
{
    private Spikes m_spikes;

    private void Start()
    {
        // The Spikes component has to be on the direct parent.
        m_spikes = transform.parent.gameObject.GetComponent<Spikes>();
    }
    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        print("afdsafasfsf");
    }

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
        {
            if (Game.instance.GetRagdoll().isHanging && 
                !Game.instance.GetRagdoll().IsHangInWeapoinByType((int)WeaponType.attack_drone) && 
                !Game.instance.GetRagdoll().IsHangInWeapoinByType((int)WeaponType.jumping_balloon) && 
                !Game.instance.GetRagdoll().IsHangInWeapoinByType((int)WeaponType.ThrowableWeapon))
			{
                return;
			}

            m_spikes.StartAttack(_collider.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D _collider)
    {
        // With no ragdoll, exit events are dropped before the hanging check would dereference it.
        if (Game.instance.GetRagdoll() == null)
        {
            return;
        }

        if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
        {
            if (Game.instance.GetRagdoll().isHanging && 
                !Game.instance.GetRagdoll().IsHangInWeapoinByType((int)WeaponType.attack_drone) && 
                !Game.instance.GetRagdoll().IsHangInWeapoinByType((int)WeaponType.jumping_balloon) && 
                !Game.instance.GetRagdoll().IsHangInWeapoinByType((int)WeaponType.ThrowableWeapon))
            {
                return;
            }

            m_spikes.EndAttack(_collider.gameObject, true);
        }
    }
}
