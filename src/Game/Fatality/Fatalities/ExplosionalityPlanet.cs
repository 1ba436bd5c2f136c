/*
 * Lets the player drag a planet by touch and later drops it. Each Update places the sunlight
 * outline toward the star. While a touch is present, Update casts at the touch point on the
 * dragonBreathCollider layer; a hit on this planet's "ph" child enables the TargetJoint2D, which
 * pulls the planet to the touch until all touches lift. Drop waits m_dropOffset, makes the body
 * dynamic and pushes it away from m_earth; for the Earth it also starts the disco sound and gives
 * every planet under the same parent gravity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionalityPlanet : MonoBehaviour
{
    [SerializeField]
    private GameObject m_star = null;

    [SerializeField]
    private GameObject m_earth = null;

    [SerializeField]
    protected GameObject m_sunlight = null;

    [SerializeField]
    private float m_dropOffset;

    GameObject m_physics;
    public bool m_isEarth;

    /// <summary>
    /// Collider radius multiplied by the x scale, giving the world radius when scaling is uniform.
    /// </summary>
    [Space(10)]
    private float m_maxRadius;

    private TargetJoint2D m_joint;

    protected void Start()
    {
        m_physics = transform.Find("ph").gameObject;
        m_maxRadius = GetComponentInChildren<CircleCollider2D>().radius;
        m_maxRadius *= transform.localScale.x;

        m_joint = GetComponent<TargetJoint2D>();
    }

    protected virtual void Update()
    {
        UpdateSunlight();

        Vector3 pos = new Vector3();
        bool touch = false;

        // Only the first touch is used; with no touch pos stays at the origin, but the joint is
        // disabled below, so the origin is never set as the target.
        if (Input.touchCount > 0)
        {
            pos = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
            touch = true;
        }

        if (touch)
        {
            int layerMask = LayerMask.GetMask("dragonBreathCollider");
            // Casts from the touch point along +z for up to 2 units.
            RaycastHit2D hit2d = Physics2D.Raycast(pos, new Vector3(0.0f, 0.0f, 1.0f), 2.0f, layerMask);
            if (hit2d.collider)
            {
                if (hit2d.collider.gameObject == m_physics)
                {
                    m_joint.enabled = true;
                }
            }
        }

        bool terminate = false;
        if (Input.touchCount == 0)
        {
            terminate = true;
        }

        if (terminate && m_joint.enabled)
        {
            m_joint.enabled = false;
        }

        if (m_joint.enabled)
        {
            m_joint.target = pos;
        }
    }

    //Подхватывается на анимации падением
    public void Drop()
    {
        StartCoroutine(DelayDrop());
    }

    //Задержка перед падением, иначе анимация веселья фигню из себя представляет
    private IEnumerator DelayDrop()
    {
        yield return new WaitForSeconds(m_dropOffset);

        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

        Vector3 aim = transform.position - m_earth.transform.position;

        // Force of 100 along the unit direction pointing away from m_earth.
        GetComponent<Rigidbody2D>().AddForce(aim.normalized * 100);

        if (m_isEarth)
        {
            GetComponentInParent<Explosionality>().PlayDisco();
            // GetComponentsInChildren on the parent includes this planet as well, so it also gets
            // gravity.
            List<ExplosionalityPlanet> other = new List<ExplosionalityPlanet>(transform.parent.GetComponentsInChildren<ExplosionalityPlanet>());

            foreach(var sat in other)
            {
                sat.EnableGravity();
            }
        }
    }

    //Обновляем обводку звезды, если звезда изменяется
    protected void UpdateSunlight()
    {
        // Skipped for the star itself; otherwise the outline sits half a radius from the centre
        // toward the star.
        if (m_star != this.gameObject)
        {
            Vector3 dir = m_star.transform.position - transform.position;
            dir.Normalize();
            m_sunlight.transform.position = transform.position + dir * m_maxRadius * 0.5f;
        }       
    }

    //На всякий случай стопаем корутины
    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void EnableGravity()
    {
        GetComponent<Rigidbody2D>().gravityScale = 1;
    }
}
