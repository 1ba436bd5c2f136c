/*
 * Passes trigger contacts from living Player-tagged ragdoll parts to the DeathRay on the parent
 * object. Contacts are ignored while the ragdoll hangs in any weapon other than a death ray.
 */
using UnityEngine;

public class DeathRaySensor : MonoBehaviour
{
    private DeathRay m_deathRay;
    // Use this for initialization
    void Start()
    {
        m_deathRay = transform.parent.gameObject.GetComponent<DeathRay>();
    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
        RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();

        if (_collider.gameObject.tag == "Player" && !part.isDead)
        {
            if(Game.instance.GetRagdoll().isHanging && !Game.instance.GetRagdoll().IsHangInWeapoinByType(WeaponManager.WEAPON_DEATHRAY))
            {
                return;
            }
            m_deathRay.On(_collider.gameObject);
        }
    }
}
