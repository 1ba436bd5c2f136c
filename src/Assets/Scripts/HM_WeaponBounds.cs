using UnityEngine;

public class HM_WeaponBounds : MonoBehaviour {

    Bounds m_bounds;

	// Use this for initialization
	void Start () {
        m_bounds = GetComponent<BoxCollider2D>().bounds;
	}

    public Bounds Bounds() {
        return GetComponent<BoxCollider2D>().bounds;
    }

	// Update is called once per frame
	void Update () {
        m_bounds = GetComponent<BoxCollider2D>().bounds;
    }
}
