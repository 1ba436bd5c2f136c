/*
 * Ice shard that sticks where it lands. On a trigger tagged "walls" it drops its physics, swaps to
 * its stick visual and spawns a frost decal turned toward the wall side. On a "Player" trigger it
 * drops its physics, parents itself to the hit object and asks the gun set by SetGun to deal
 * damage, so SetGun must run first. In both cases Dispose removes the frost and the shard after
 * 1.5 s.
 */
using System.Collections;
using UnityEngine;

public class IceCollision : MonoBehaviour
{
    [SerializeField]
    private GameObject m_frostPref;
    private BulletStat m_bulletStat;
    private icegun m_icegun;
    private float m_timeToDestroy = 1.5f;
    private GameObject m_frost;

    void Start()
    {
        m_bulletStat = gameObject.GetComponent<BulletStat>();
        transform.Find("stick").gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "walls")
        {
            // Removing the body and collider stops the shard and ends further collisions.
            Destroy(gameObject.GetComponent<Rigidbody2D>());
            Destroy(gameObject.GetComponent<BoxCollider2D>());
            StartCoroutine(Dispose());
            CreateFrost(_collider.bounds);
            transform.Find("full").gameObject.SetActive(false);
            transform.Find("stick").gameObject.SetActive(true);
        }
        if (_collider.gameObject.tag == "Player")
        {
            Destroy(gameObject.GetComponent<Rigidbody2D>());
            Destroy(gameObject.GetComponent<BoxCollider2D>());
            StartCoroutine(Dispose());
            // From here on the shard moves with the hit part until it is disposed.
            transform.parent = _collider.gameObject.transform;
            m_icegun.DealDamage(_collider.gameObject.GetComponent<RagdollPart>());
        }
    }

    public void SetGun(icegun _gun)
    {
        m_icegun = _gun;
    }

    private void CreateFrost(Bounds _bounds)
    {
        // Range(0, 3) on ints yields 0, 1 or 2; every child except that index is disabled, so a
        // single variant shows.
        int iceType = UnityEngine.Random.Range(0, 3);
        m_frost = Instantiate(m_frostPref);
        for (int i = 0; i < m_frost.transform.childCount; i++)
        {
            if (i != iceType)
            {
                m_frost.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        m_frost.transform.position = transform.TransformPoint(new Vector3(0.1f, 0, 0));

        // A wall to the left or right turns the frost 180°, and a wall above or below turns it
        // 270°; if the shard's position lies inside the bounds, the prefab's rotation is kept.
        if (_bounds.min.x > transform.position.x)
        {
            m_frost.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else if (_bounds.max.x < transform.position.x)
        {
            m_frost.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else if (_bounds.min.y > transform.position.y)
        {
            m_frost.transform.eulerAngles = new Vector3(0, 0, 270);
        }
        else if (_bounds.max.y < transform.position.y)
        {
            m_frost.transform.eulerAngles = new Vector3(0, 0, 270);
        }      
    }

    private IEnumerator Dispose()
    {
        yield return new WaitForSeconds(m_timeToDestroy);
        Destroy(m_frost);
        Destroy(gameObject);
    }
}
