using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    /// <summary>
    /// тайм до дестроя
    /// </summary>
    public float m_lifetime = 1.0f;

    /// <summary>
    /// стандартная функция юнити 
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// стандартная функция юнити
    /// </summary>
    void Update()
    {
        m_lifetime -= Time.deltaTime; // расчёт оставшегося времени до дестроя

        // Destroys on the first Update where the remaining time drops below zero, so a zero
        // lifetime still lasts one frame.
        if (m_lifetime < 0) // всли время закончилось, то дестроим гля
        {
            Destroy(gameObject);
        }

    }
}
