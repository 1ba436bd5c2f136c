/*
 * Sits on the spring's colliding body and reports each hit by a living "Player" part to the parent
 * Spring's AttackRagdoll. It then pushes every Monstro touching the body along the spring's
 * direction with magnitude 4. Monsters are tracked through colliders named "Bugs", dropped 0.3 s
 * after they stop touching, and cleared by Reset when the spring returns to building mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpringAttack : MonoBehaviour {

    List<Monstro> m_arrMonstro = new List<Monstro>();

    void Start()
    {

    }

    void OnCollisionEnter2D(Collision2D _collision)
    {
        if (_collision.gameObject.tag == "Player")
        {
            if (!_collision.gameObject.GetComponent<RagdollPart>().isDead)
            {

                gameObject.transform.parent.gameObject.GetComponent<Spring>().AttackRagdoll(_collision.gameObject.GetComponent<RagdollPart>());

                for (int i = 0; i < m_arrMonstro.Count; i++)
                {
                   m_arrMonstro[i].AddImpulse(gameObject.transform.parent.gameObject.GetComponent<Spring>().impulseDirection.normalized *4);
                }
            }
        }

        if (_collision.gameObject.name == "Bugs")
        {
            m_arrMonstro.Add(_collision.gameObject.transform.parent.gameObject.GetComponent<Monstro>());
        }

        
    }

    void OnCollisionExit2D(Collision2D _collider)
    {
        if (_collider.gameObject.name == "Bugs")
        {
            StartCoroutine(RemoveFromArray(_collider.gameObject.transform.parent.gameObject.GetComponent<Monstro>()));
        }
    }

    /// <summary>
    /// The 0.3 s delay keeps a monster that just left in the list for a spring hit that follows
    /// soon after.
    /// </summary>
    IEnumerator RemoveFromArray(Monstro _monstro)
    {
        yield return new WaitForSeconds(0.3f);
        m_arrMonstro.Remove(_monstro);
    }

    public void Reset()
    {
        m_arrMonstro.Clear();
    }

}
