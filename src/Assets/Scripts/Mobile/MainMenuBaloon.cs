/*
 * A main-menu balloon that drifts, pops when the player clicks it, and then fades its rope out
 * before destroying itself. Start gives it a random sideways push. Update checks each click and
 * advances the rope fade. Pop runs once: it hides the sprites, removes the physics body and, after
 * a 5 second wait, sets the flag that UpdateHideRope uses to start the fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuBaloon : MonoBehaviour
{
    public GameObject m_popFx;
    public AudioSource m_audioSource;

    bool m_needUpdateHide = false;
    bool m_poped = false;

    [SerializeField]
    List<SpriteRenderer> m_ropeSprites = new List<SpriteRenderer>();
    float m_ropeHideSpeed = 2;

    void Start ()
    {
        Rigidbody2D mRB = GetComponent<Rigidbody2D>();
        // The integer overload of Random.Range excludes its upper bound, so the push is -3 to 2.
        Vector2 randomForce = new Vector2(UnityEngine.Random.Range(-3, 3), 0);
        mRB.AddForce(randomForce);
    }

    void Update ()
    {

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 worldPoint = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition);
            worldPoint.z = -1;
            int savedLayerMask = LayerMask.GetMask("ragdoll");
            // Casts 2 units along +z from z -1 against the "ragdoll" layer only, and any hit on
            // that layer counts as a click on the balloon.
            RaycastHit2D[] hit = Physics2D.RaycastAll(worldPoint, new Vector3(0, 0, 1), 2f, savedLayerMask);
            if (hit.Length > 0)
            {
                Pop();
            }
        }

        UpdateHideRope();
    }

    void Pop()
    {
        if (m_poped == false)
        {
            m_poped = true;

            GameObject go = Instantiate(m_popFx, transform.position, new Quaternion());

            SpriteRenderer[] childs = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < childs.Length; i++)
            {
                childs[i].enabled = false;
            }
            Destroy(GetComponent<Rigidbody2D>());
            StartCoroutine(StartUpdateHide(5));
            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.HM_BALOON_POP);
        }
    }

    IEnumerator StartUpdateHide(float offset)
    {
        yield return new WaitForSeconds(offset);
        m_needUpdateHide = true;
    }

    /// <summary>
    /// Alpha comes from the first rope sprite, so the list must not be empty; falling at 2 per
    /// second, a fully opaque rope fades out in 0.5 seconds. Every rope is then given that same
    /// colour.
    /// </summary>
    void UpdateHideRope()
    {
        if (m_needUpdateHide == true)
        {
            Color col = m_ropeSprites[0].color;
            col.a -= m_ropeHideSpeed * Time.deltaTime;

            if (col.a <= 0)
            {
                col.a = 0;
                Destroy(gameObject);
            }

            m_ropeSprites.ForEach(x => x.color = col);
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
