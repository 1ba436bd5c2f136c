/*
 * Snapshot cover shown while a weapon is hidden. A child camera renders into a 20 by 100 render
 * texture, which is shown on a plane in the FX layer at order 24, and door animation events drive
 * the rest. Opening the doors calls the weapon's HideFromScene, and closing them destroys this
 * object.
 */
using UnityEngine;


public class WeaponHider : MonoBehaviour {

	GameObject m_plane1;
	Camera m_cam1;
	private Animator m_anim;
	private BaseWeapon m_weapon;
	bool screenMade = false;
	private bool m_inHide = false;
	Vector3 m_step;
	private float m_scaleX = 1;
	// Use this for initialization
	void Start () {
		m_anim = transform.Find("img").GetComponent<Animator>();
		m_plane1 = transform.Find("hide_plane").gameObject;
		m_cam1 = transform.Find("hide_cam").GetComponent<Camera>();
		Init();
	}

	void Init () {
		m_cam1.targetTexture = new RenderTexture (20, 100, 24);
		Material m = m_plane1.GetComponent<MeshRenderer>().material;
		m.mainTexture = m_cam1.targetTexture;
		m_plane1.GetComponent<MeshRenderer>().material = m;
		Renderer r = m_plane1.GetComponent<Renderer>();
		r.sortingOrder = 24;
		r.sortingLayerName = "FX";
		m_step = transform.TransformVector(new Vector3(-1, 0, 0));
		transform.localScale = new Vector3 (m_scaleX, transform.localScale.y, transform.localScale.z);
		m_plane1.transform.localScale = new Vector3 (m_scaleX * m_plane1.transform.localScale.x, m_plane1.transform.localScale.y, m_plane1.transform.localScale.z);
		m_anim.SetBool ("opened", true);
	}

	/// <summary>
	/// Must run before Start, because Init applies the scale only there, and before the doors open.
	/// </summary>
	public void InitWeapon(BaseWeapon w, float scaleX) {
		m_weapon = w;
		m_scaleX = scaleX;
	}

	void Update () {
		// The first Update only sets the flag, so the camera stays on for one frame before it is
		// turned off.
		if (screenMade) {
			m_cam1.gameObject.SetActive (false);
		}
		screenMade = true;
	}

	public void DoorsOpened () {
		m_weapon.HideFromScene ();
	}

	public void DoorsClosed () {
		Destroy (gameObject);
	}

	public void CloseDoors () {
		m_anim.SetBool ("opened", false);
	}
}
