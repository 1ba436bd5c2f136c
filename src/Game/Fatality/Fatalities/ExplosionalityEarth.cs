/*
 * Adds the Earth's destruction to the draggable planet. Explosion activates the blast and starts a
 * per-frame cross-fade from the intact sprite to the broken one. It also runs a timed sequence:
 * the parent drops the planets, shows the name four seconds later, and says it one second after
 * that. When the broken sprite reaches full alpha, EarthExploded fixes both alphas and hides the
 * atmosphere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionalityEarth : ExplosionalityPlanet
{
    [SerializeField]
    private GameObject m_explosion = null;

    [SerializeField]
    private SpriteRenderer m_earthSprite = null;

    [SerializeField]
    private SpriteRenderer m_afterExplosion = null;

    [SerializeField]
    private GameObject m_atmosphere = null;

    [SerializeField]
    private Explosionality m_explosionality;

    private bool m_updateShowExplodedEarth = false;

    /// <summary>
    /// `new` hides the base Start; calling base.Start first keeps the planet setup (physics child,
    /// radius, joint) in place.
    /// </summary>
    protected new void Start ()
    {
        base.Start();

        m_afterExplosion.gameObject.SetActive(true);

        // The broken sprite is active but fully transparent until Explosion fades it in.
        Color c = m_afterExplosion.color;
        c.a = 0.0f;
        m_afterExplosion.color = c;
    }

    protected override void Update()
    {
        base.Update();

        UpdateShowExplodedEarth();
    }

    //Начинаем взрываться
    public void Explosion()
    {
        m_explosion.SetActive(true);

        m_updateShowExplodedEarth = true;

        StartCoroutine(DropPlanets());
    }

    //Постепенно показываем разбитую землю
    private void UpdateShowExplodedEarth()
    {
        if (m_updateShowExplodedEarth)
        {
            // At 0.2 alpha per second the cross-fade takes about five seconds.
            float speed = 0.2f;
            Color c = m_earthSprite.color;
            c.a -= Time.deltaTime * speed;
            m_earthSprite.color = c;

            c = m_afterExplosion.color;
            c.a += Time.deltaTime * speed;
            m_afterExplosion.color = c;

            // Only the broken sprite's alpha is checked; EarthExploded then snaps both values so
            // rounding leaves no partial alpha.
            if (c.a >= 1.0f)
            {
                EarthExploded();
            }
        }
    }

    //Землю разбили окончательно
    private void EarthExploded()
    {
        m_updateShowExplodedEarth = false;

        Color c = m_earthSprite.color;
        c.a = 0.0f;
        m_earthSprite.color = c;

        c = m_afterExplosion.color;
        c.a = 1.0f;
        m_afterExplosion.color = c;

        m_atmosphere.SetActive(false);
    }

    //Сообщаем Explosionality, что пора уже шарахнуть мир
    private IEnumerator DropPlanets()
    {
        // A zero wait pushes the drop to a later frame rather than running it inside Explosion.
        yield return new WaitForSeconds(0.0f);
        m_explosionality.DropPlanets();

        yield return new WaitForSeconds(4.0f);
        m_explosionality.ShowName();

        yield return new WaitForSeconds(1.0f);

        m_explosionality.SayName();
    }

    //На всякий стопаем корутины
    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
