/*
 * Draws a minimap on the Canvas: an icon that tracks the ragdoll's main body, plus three lines
 * that mark the DestroyerModeRecords left, right and top values. Start creates every piece, so
 * Refresh and Update depend on it having run first. Each frame the icon moves while the state is
 * "play", and the lines follow the current records.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour {

    [SerializeField]
    private GameObject m_iconPref;
    [SerializeField]
    private GameObject m_recordLinePref;

    private GameObject m_ragdollIcon;
    private GameObject m_leftRecord;
    private GameObject m_rightRecord;
    private GameObject m_topRecord;
    private GameObject m_mainBody;

    private Color m_recColor = Color.yellow;

    private Vector3 m_ragdollIconPos = new Vector3();

	void Start () {
        // Reparents under the object named Canvas and takes the first sibling slot, so the other
        // canvas elements draw over the map.
        transform.SetParent(GameObject.Find("Canvas").transform);
        transform.localScale = Vector3.one;
        transform.localPosition = new Vector3(760.0f, 0.0f, 1.0f);
        transform.SetAsFirstSibling();

        m_ragdollIcon = Instantiate(m_iconPref) as GameObject;
        m_ragdollIcon.transform.SetParent(transform);
        m_ragdollIcon.transform.localScale = Vector3.one;
        // These world positions are replaced by local ones in Refresh and UpdateRecord, which run
        // at the end of this method.
        m_ragdollIcon.transform.position = new Vector3(0.0f, -100.0f, 0.0f);

        m_leftRecord = Instantiate(m_recordLinePref) as GameObject;
        m_leftRecord.transform.SetParent(transform);
        m_leftRecord.transform.position = new Vector3(0.0f, -50.0f, 0.0f);
        m_leftRecord.transform.eulerAngles = new Vector3(0.0f, 0.0f, 90.0f);

        m_rightRecord = Instantiate(m_recordLinePref) as GameObject;
        m_rightRecord.transform.SetParent(transform);
        m_rightRecord.transform.position = new Vector3(0.0f, 50.0f, 0.0f);
        m_rightRecord.transform.eulerAngles = new Vector3(0.0f, 0.0f, 90.0f);

        m_topRecord = Instantiate(m_recordLinePref) as GameObject;
        m_topRecord.transform.SetParent(transform);
        m_topRecord.transform.position = Vector3.zero;

        Refresh();
    }
	
	void Update () {
        UpdateRagdoll();
        UpdateRecord();
    }

    private void UpdateRagdoll()
    {
        if (Game.state != "play")
            return;
        // The body is cached after the first lookup. Unity's null check also becomes true once the
        // body is destroyed, which triggers a fresh lookup.
        if (m_mainBody == null)
        {
            m_mainBody = Game.instance.GetRagdoll().mainBody.gameObject;
        }
        m_ragdollIconPos.x = m_mainBody.transform.position.x;
        // Body world coordinates become local icon coordinates with y shifted by -95.8. For
        // example, a body at (12, 3) puts the icon at (12, -92.8).
        m_ragdollIconPos.y = m_mainBody.transform.position.y - 100.0f + 4.2f;
        m_ragdollIconPos.z = 0.0f;
        m_ragdollIcon.transform.localPosition = m_ragdollIconPos;
        Vector3 vel = m_mainBody.GetComponent<Rigidbody2D>().velocity;
        // At speed 1 or below the icon keeps its last heading. Above that, an upward velocity
        // gives 0 degrees and a rightward one gives -90.
        if (vel.magnitude > 1.0f)
        {
            float zAngle = Mathf.Atan2(vel.y, vel.x) * Mathf.Rad2Deg - 90.0f;
            m_ragdollIcon.transform.eulerAngles = new Vector3(0.0f, 0.0f, zAngle);
        }
    }

    public void Refresh()
    {
        UpdateRecord();
        m_ragdollIcon.transform.localPosition = new Vector3(0.0f, -100.0f, 0.0f);
    }

    private void UpdateRecord()
    {
        m_leftRecord.transform.localPosition = new Vector3(DestroyerModeRecords.leftRecord, -10.0f);
        m_rightRecord.transform.localPosition = new Vector3(DestroyerModeRecords.rightRecord, -10.0f);
        // The top line sits midway between the left and right records. For example, left -20,
        // right 40 and top 30 give (10, -60).
        m_topRecord.transform.localPosition = new Vector3((DestroyerModeRecords.leftRecord + DestroyerModeRecords.rightRecord) / 2.0f, DestroyerModeRecords.topRecord - 90.0f);
    }
}
