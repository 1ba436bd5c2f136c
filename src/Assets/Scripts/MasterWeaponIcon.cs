/*
 * Colours its sprite green on Activate and black on DeActivate; m_weaponId is the value
 * MasterWeaponIconManager matches against.
 */
using UnityEngine;

public class MasterWeaponIcon : MonoBehaviour {

    SpriteRenderer m_img;
    public int m_weaponId = -1;

	void Start () 
    {
        m_img = GetComponent<SpriteRenderer>();	
	}

    public void Activate()
    {
        m_img.color = new Color(0, 0.9f, 0.1f);
    }
    public void DeActivate()
    {
        m_img.color = new Color(0, 0, 0);
    }
}
