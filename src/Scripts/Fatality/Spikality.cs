/*
 * Places a trigger strip low on the screen that raises a row of spikes the first time a torso part
 * enters it. CreateSpikeFloor spawns the spike prefabs as children and slides each inner spike
 * upward to a random height. The title follows a second later. The class also keeps a list of
 * bodies already impaled, which SpikalityTrigger reads and fills so that no body is pinned twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spikality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_spike = null;
    [SerializeField]
    private GameObject m_text = null;
    //======================================
    private float m_startXPos = -9;
    private float m_endXPos = 9.5f;
    private float m_step = 0.5f;
    private bool m_spikeCreated = false;
    /// <summary>
    /// This registry holds each body already pinned. AddOnSpike keeps it free of duplicates, and
    /// WasOnSpike tests membership.
    /// </summary>
    private List<GameObject> m_bodyWasOnSpike = new List<GameObject>();
    private DecalManager m_bloodManager = null;

    /// <summary>
    /// All MoveSpike coroutines share this scratch vector. Each one reads, changes and writes it
    /// back within a single step before yielding.
    /// </summary>
    private Vector3 m_spikePos = new Vector3();
    //======================================
    private void Start()
    {
        transform.position = new Vector3(0f, -4.25f, 0f);
        // Raises the shared mask counter and turns on the masked decal layer for this effect.
        MaskManager.needMask += 1;
        GameObject.Find("MaskManager").GetComponent<MaskManager>().SetMaskDecalLayer(true);
        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        FatalitySound.PlayFatalitySound(FatalitySoundType.SPIKALITY_SHOW);


    }

    private void CreateSpikeFloor()
    {
        float pos = m_startXPos;
        while (pos < m_endXPos)
        {
            GameObject spike = GameObject.Instantiate(m_spike);
            spike.transform.parent = this.transform;
            spike.transform.localPosition = new Vector3(pos, 0f, 0f);
            pos += m_step;
            // Each spike gets its own random stop height between -0.6 and -0.3 in local y.
            StartCoroutine(MoveSpike(spike.transform.Find("spikality_animation").Find("Shipi_ship").gameObject, UnityEngine.Random.Range(-0.6f, -0.3f)));
        }
        FatalitySound.PlayFatalitySound(FatalitySoundType.SPIKALITY_HIT);
    }

    private IEnumerator MoveSpike(GameObject _spike, float _stopPos)
    {
        // The spike rises 0.1 per frame until it reaches its stop height, so it can overshoot by
        // up to 0.1. A spike starting at -1 with a stop of -0.45 ends at -0.4 after six frames.
        while (_spike.transform.localPosition.y < _stopPos)
        {
            m_spikePos = _spike.transform.localPosition;
            m_spikePos.y += 0.1f;
            _spike.transform.localPosition = m_spikePos;
            yield return null;
        }
    }

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        // The spike floor is created only once. Later contacts are ignored.
        if (m_spikeCreated)
        {
            return;
        }

        if (_collider.gameObject.tag == "Player")
        {
            // Only the three torso part types start the spikes, and any other RagdollPart entering
            // the strip is ignored.
            if (((RagdollPart)_collider.gameObject.GetComponent(typeof(RagdollPart))).GetPartType() == RagdollPart.T_BODY_0 ||
                ((RagdollPart)_collider.gameObject.GetComponent(typeof(RagdollPart))).GetPartType() == RagdollPart.T_BODY_1 ||
                ((RagdollPart)_collider.gameObject.GetComponent(typeof(RagdollPart))).GetPartType() == RagdollPart.T_BODY_2)
            {
                CreateSpikeFloor();
                StartCoroutine(CreateText());
                m_spikeCreated = true;
            }
        }
    }

    private IEnumerator CreateText()
    {
        yield return new WaitForSeconds(1f);
        GameObject text = GameObject.Instantiate(m_text) as GameObject;
        text.transform.position = Vector3.zero;
        FatalitySound.PlayFatalitySound(FatalitySoundType.SPIKALITY_TEXT);
        FatalityName.instance.PlayFatalityName(26);
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }


    public void AddOnSpike(GameObject _body)
    {
        if (m_bodyWasOnSpike.IndexOf(_body) == -1)
        {
            m_bodyWasOnSpike.Add(_body);
        }
    }

    public bool WasOnSpike(GameObject _body)
    {
        if (m_bodyWasOnSpike.IndexOf(_body) == -1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
