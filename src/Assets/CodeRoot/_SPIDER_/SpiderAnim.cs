using UnityEngine;

public class SpiderAnim : MonoBehaviour
{
    Spider m_spider;

    // Use this for initialization
    void Start ()
    {
        // Must sit on a direct child of the Spider object.
        m_spider = transform.parent.GetComponent<Spider>();
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void DoAttack()
    {
        m_spider.Attack();
    }
}
