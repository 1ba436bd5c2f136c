/*
 * Web trigger that shakes the web on any contact. For a living Player part, it gives the spider
 * that part and then all parts of its ragdoll in random order; since duplicates are ignored, the
 * touched part is listed first.
 */
using UnityEngine;

public class SpiderWebSensor : MonoBehaviour
{
    Spider m_spider;
    SpiderWeb m_web;

    // Use this for initialization
    void Start ()
    {
        m_spider = transform.parent.transform.Find("spider").GetComponent<Spider>();
        m_web = transform.parent.GetComponent<SpiderWeb>();
    }

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        m_web.MoveWeb();

		if (_collider.gameObject.tag == "Player" && _collider.gameObject.GetComponent<RagdollPart>().isDead == false)
        {
            RagdollPart colPart = _collider.gameObject.GetComponent<RagdollPart>();

            m_spider.AddPart(colPart);

			var newRand = colPart.GetRagdoll().GetPartsOfRagdollRandomOrder ();

			foreach (RagdollPart newPart in newRand) 
			{
				m_spider.AddPart(newPart);
			}
        }
    }

    private void OnTriggerExit2D(Collider2D _collider)
    {
		if (_collider.gameObject.tag == "Player")
        {         
        }
    }
}
