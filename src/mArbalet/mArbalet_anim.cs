/*
 * Passes animation events from the crossbow's animator child to the mArbalet on its parent, which
 * it finds in Start.
 */
using UnityEngine;

public class mArbalet_anim : MonoBehaviour {

	mArbalet m_arbalet;
	// Use this for initialization
	public void Start ()
    {
        m_arbalet = transform.parent.GetComponent<mArbalet>();
    }

    public void Shot()
    {
        m_arbalet.CreateBolt();
    }

    public void Shot2()
    {
        m_arbalet.CreateBolt2();
    }

    public void StretchFX()
    {
        m_arbalet.PlayStretchFX();
    }
}
