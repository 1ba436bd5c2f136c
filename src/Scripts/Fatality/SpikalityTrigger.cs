/*
 * Pins ragdoll parts that touch one stake and stains the stake with blood. On a first contact from
 * a body not yet in Spikality's registry, JoinBody waits briefly, registers the body, hinges it to
 * the stake and starts a blood spray. Half a second later DestroyJoint releases every joint this
 * stake made and leaves the body able to move only vertically, under heavy drag. It then advances
 * a shared blood progress that drives both the stake animator and the sprite LateUpdate picks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpikalityTrigger : MonoBehaviour
{
    private DecalManager m_bloodManager = null;
    private Spikality m_spikality = null;
    //===================================
    private List<Sprite> m_bloodList = null;
    private SpriteRenderer m_bloodSprite = null;
    /// <summary>
    /// Blood progress runs from 0 toward 1 in steps of 0.1. It feeds the animator's "anim_progress"
    /// and the sprite index.
    /// </summary>
    private float m_bloodProgress = 0f;

    /// <summary>
    /// This list holds every hinge this stake has added, and DestroyJoint disables all of them at
    /// once.
    /// </summary>
    private List<HingeJoint2D> m_arrJoints = new List<HingeJoint2D>();
    void Start()
    {
        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        m_spikality = GameObject.Find("spikality(Clone)").GetComponent<Spikality>();
        m_bloodList = SkinManager.instance.skin.GetStakeSprites(0);
        m_bloodSprite = transform.parent.Find("stake_blood").GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player")
        {
            // The registry lives in Spikality and is shared by all stakes, so a part already
            // pinned on one stake is not joined by another.
            if (!m_spikality.WasOnSpike(_collider.gameObject))
            {
                StartCoroutine(JoinBody(_collider.gameObject));
            }
        }
    }

    private IEnumerator JoinBody(GameObject _body)
    {
        // The body is registered only after this 0.025 s wait.
        yield return new WaitForSeconds(0.025f);
        m_spikality.AddOnSpike(_body);
        m_arrJoints.Add(gameObject.AddComponent<HingeJoint2D>());
        m_arrJoints[m_arrJoints.Count - 1].connectedBody = _body.GetComponent<Rigidbody2D>();
        m_arrJoints[m_arrJoints.Count - 1].autoConfigureConnectedAnchor = false;
        // Rotation is frozen while the body hangs on the hinge.
        _body.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        StartCoroutine(SpawnBlood(_body));

        StartCoroutine(DestroyJoint(_body));
    }

    IEnumerator DestroyJoint(GameObject _body)
    {
        // After 0.5 s every joint on this stake is disabled, including ones made for other bodies.
        // The body is then frozen in x and in rotation, and a drag of 200 makes its vertical
        // motion very slow.
        yield return new WaitForSeconds(0.5f);


        for (int i = 0; i < m_arrJoints.Count; i++)
        {
            m_arrJoints[i].enabled = false;
        }
        _body.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        _body.GetComponent<Rigidbody2D>().drag = 200f;

        // This starts once per joined body, but the progress value is shared, so a later run stops
        // at once if the progress has already reached 1.
        StartCoroutine(SpikeBlood(this.transform.parent.gameObject.transform.Find("stake_blood").gameObject.GetComponent<Animator>()));
    }

    /// <summary>
    /// Adds 0.1 every 0.3 s until the progress reaches 1, which takes about three seconds.
    /// </summary>
    private IEnumerator SpikeBlood(Animator _animator)
    {
        while (m_bloodProgress < 1f)
        {
            m_bloodProgress += 0.1f;
            _animator.SetFloat("anim_progress", m_bloodProgress);
            yield return new WaitForSeconds(0.3f);
        }
    }

    IEnumerator SpawnBlood(GameObject _body)
    {
        int bloodCount = 0;
        // The loop runs six times, one burst per frame, each within ±0.5 in x and 0 to 1 above the
        // body, aimed upward.
        while (bloodCount <= 5)
        {
            bloodCount++;
            Vector3 pos = _body.transform.position;
            pos.x += UnityEngine.Random.Range(-0.5f, 0.5f);
            pos.y += UnityEngine.Random.Range(0f, 1f);
            m_bloodManager.SpawnAllBlood(null, pos, new Vector3(0, 0.5f, 0), UnityEngine.Random.Range(0.8f, 1f));
            yield return null;
        }
    }

    private void LateUpdate()
    {
        SetBlood();
    }

    private void SetBlood()
    {
        if (m_bloodProgress <= 0)
        {
            return;
        }

        // Any progress in (0, 1] gives ceil 1 and index 0, and a value just over 1 gives index 1.
        // Both ends are clamped to the sprite list.
        int index = Mathf.CeilToInt(m_bloodProgress) - 1;
        if (index < 0)
        {
            index = 0;
        }
        if (index > m_bloodList.Count - 1)
        {
            index = m_bloodList.Count - 1;
        }
        m_bloodSprite.sprite = m_bloodList[index];
    }

}
