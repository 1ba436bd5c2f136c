/*
 * Holds the hat collection. The first instance to start becomes the shared instance, copies the
 * hat sprites and broken-hat prefabs into static lists, and loads the unlocked hat indices and the
 * selected hat from GameSave. Other code calls it to show the selected hat on the ragdoll head or
 * the door figures, to unlock hats with a short popup, and to knock the hat off as a spinning,
 * fading physics object. Hat 0 counts as unlocked everywhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelmetManager : MonoBehaviour {
	private static HelmetManager		m_instanceSingleton = null;
	[SerializeField]private bool		m_openAllHelmets = false;
	private static List<Sprite>			m_helmets = new List<Sprite> ();
	private static List<GameObject>		m_brokenHelmets = new List<GameObject> ();
	[SerializeField]private int			m_currentHelmet = 0;

	[SerializeField]private List<Sprite>		m_helmetsPref = new List<Sprite> ();
	[SerializeField]private List<GameObject>	m_brokenHelmetsPref = new List<GameObject> ();
	[SerializeField]private GameObject			m_openHatPref = null;

	private List<int>					m_openHelmetsIndex = new List<int>();

	private SpriteRenderer				m_helmetSpriteRenderer;
	private Animator					m_openHelmetAnim;

	private string						m_chitLenght = string.Empty;

	void Start () {
		// A later manager destroys its own GameObject, so instance keeps pointing at the first
		// one.
		if (HelmetManager.m_instanceSingleton != null) {
			Destroy (this.gameObject);
			return;
		}
		HelmetManager.m_instanceSingleton = this;
		m_helmets = new List<Sprite> (m_helmetsPref);
		m_brokenHelmets = new List<GameObject> (m_brokenHelmetsPref);

		m_openHelmetsIndex = GameSave.GetOpenHats ();
		// With nothing saved, starting hat 0 is added in memory only.
		if (m_openHelmetsIndex.Count == 0) {
			m_openHelmetsIndex.Add (0);
		}
		m_currentHelmet = GameSave.GetCurrentHat ();
		SetOpenHelmets ();
	}

	void Update() {
		// Debug builds only: H unlocks a random hat, and typing cleanhats resets the unlocked list
		// to hat 0 and saves it.
		if (Debug.isDebugBuild) {
			if (Input.GetKeyDown (KeyCode.H)) {
				OpenRandomHelmet ();
			}

			if (Input.anyKey) {
				m_chitLenght += Input.inputString;
				// Keeps only the last ten characters; a 12-character buffer drops its first 2.
				if (m_chitLenght.Length > 10) {
					m_chitLenght = m_chitLenght.Remove (0, m_chitLenght.Length - 10);
				}

				if (m_chitLenght.Contains ("cleanhats")) {
					m_openHelmetsIndex.Clear ();
					m_openHelmetsIndex.Add (0);
					m_currentHelmet = 0;
					GameSave.SetOpenHats (m_openHelmetsIndex);
				}
			}
		}
	}

	public void SetCurrentHelmet(bool _isRagdollInDoor) {
		// In the door scene the log figure's helmetDrop gets the selected sprite and the dummy's
		// helmetDrop renderer is only switched on; otherwise the sprite goes on the ragdoll head's
		// staticHelmet.
		if (_isRagdollInDoor) {
			//log hat
			GameObject.Find("GameBackground").transform.Find("door").Find("holder").Find("border").Find("log").Find("head").Find("helmetDrop").gameObject.GetComponent<SpriteRenderer>().sprite = m_helmets[m_currentHelmet];

			//dummy hat
			GameObject.Find("GameBackground").transform.Find("door").Find("holder").Find("border").Find("body").Find("GameObject").Find("helmetDrop").gameObject.GetComponent<SpriteRenderer>().enabled = true;

		} else {
			Game game = Game.instance;
			game.GetRagdoll().GetPartByType(RagdollPart.T_HEAD).transform.Find("helmet").Find("staticHelmet").gameObject.GetComponent<SpriteRenderer>().sprite = m_helmets[m_currentHelmet];
		}
	}

	public void SelectHelmet( int _index) {
		m_currentHelmet = _index;
	}

	public void BreakHelmet() {
		if (SkinManager.instance.skinType == SkinEnum.Robot) {
			return;
		}

		Game game = Game.instance;

		GameObject staticHelmetGO = game.GetRagdoll().GetPartByType(RagdollPart.T_HEAD).transform.Find("helmet").Find("staticHelmet").gameObject;
		// The broken prefab for the selected hat appears where the static helmet was, and the
		// static helmet is then destroyed.
		GameObject brokenHelmetGO = Instantiate (m_brokenHelmets[m_currentHelmet]);
 		m_helmetSpriteRenderer = brokenHelmetGO.GetComponent<SpriteRenderer>();

		Rigidbody2D brokenHelmetB2D = brokenHelmetGO.GetComponent<Rigidbody2D>();
		brokenHelmetGO.transform.position = staticHelmetGO.transform.position;

		Destroy (staticHelmetGO);

		brokenHelmetB2D.AddTorque (5f);
		// An impulse of a third of the body's velocity carries it along; a velocity of (9, -3)
		// gives (3, -1).
		brokenHelmetB2D.AddForce (game.GetRagdoll().mainBody.rigidbody.velocity / 3f, ForceMode2D.Impulse);

		StartCoroutine(AlphaHide());
	}

	/// <summary>
	/// After two seconds the alpha drops 0.1 per frame, about ten frames from full opacity, and
	/// then the object is destroyed.
	/// </summary>
	private IEnumerator AlphaHide() {
		yield return new WaitForSeconds (2f);
		Color col = new Color ();
		if (m_helmetSpriteRenderer != null) {
			while (m_helmetSpriteRenderer.color.a > 0) {
				col = m_helmetSpriteRenderer.color;
				col.a -= 0.1f;
				m_helmetSpriteRenderer.color = col;
				yield return null;
			}
			if(col.a <= 0){
				Destroy (m_helmetSpriteRenderer.gameObject);
			}
		}
	}

	public void OpenRandomHelmet() {
		// The int overload excludes the upper bound, so the pick is 0 to Count - 1; drawing 0 or
		// an already unlocked hat does nothing.
		int helmetID = Random.Range (0, m_helmets.Count);
		OpenHelmet (helmetID);
	}

	public void OpenFromFatality(int _type) {
	}

	public static string GetTextHintID(int hatIndex) {
		return "";
	}

	public void OpenHelmet(int _id) {
		if (_id == 0) { //стартовый пропускаем
			return;
		}
		if (IsHelmetOpen (_id)) {
			return;
		}
		// The unlock is saved at once, then a popup is spawned under Canvas.
		m_openHelmetsIndex.Add (_id);
		GameSave.SetOpenHats (m_openHelmetsIndex);

		m_openHelmetAnim = Instantiate (m_openHatPref, GameObject.Find ("Canvas").transform).GetComponent<Animator> ();
		StartCoroutine (HideOpenHelmet ());
	}

	private IEnumerator HideOpenHelmet() {
		// Captured locally so a newer unlock that replaces m_openHelmetAnim leaves this coroutine
		// on its own popup, which gets hide after one second and is destroyed after two.
		Animator anim = m_openHelmetAnim;
		yield return new WaitForSeconds (1f);
		anim.SetTrigger("hide");
		yield return new WaitForSeconds (1f);
		Destroy (anim.gameObject);
		if (m_openHelmetAnim == anim) {
			m_openHelmetAnim = null;
		}
	}

	public void RemoveCoroutines() {
		if (m_openHelmetAnim != null) {
			Destroy (m_openHelmetAnim.gameObject);
			m_openHelmetAnim = null;
		}
		StopAllCoroutines ();
	}

	private void SetOpenHelmets() {
	}


	public void SetHelmetShowing() {
		Game game = Game.instance;
		if (SkinManager.instance.skinType == SkinEnum.Robot) { // убираем все каски для Робота
			GameObject.Find("GameBackground").transform.Find("door").Find("holder").Find("border").Find("body").Find("GameObject").Find("helmetDrop").gameObject.SetActive(false);
			if (game.GetRagdoll () != null) {
				game.GetRagdoll ().GetPartByType (RagdollPart.T_HEAD).transform.Find ("helmet").Find ("staticHelmet").gameObject.SetActive (false);
			}
		} else {
			GameObject.Find("GameBackground").transform.Find("door").Find("holder").Find("border").Find("body").Find("GameObject").Find("helmetDrop").gameObject.SetActive(true);
			// staticHelmet can be missing once BreakHelmet has destroyed it.
			if (game.GetRagdoll () != null && game.GetRagdoll ().GetPartByType (RagdollPart.T_HEAD).transform.Find ("helmet").Find ("staticHelmet") != null) {
				game.GetRagdoll ().GetPartByType (RagdollPart.T_HEAD).transform.Find ("helmet").Find ("staticHelmet").gameObject.SetActive (true);
			}
		}
	}

	public Sprite GetHelmetImg(int _id) {
		return m_helmets[_id];
	}

	public bool IsHelmetOpen(int _id) {
		// With unlocked [0, 3], ids 0 and 3 are open and 5 is not.
		if (this.m_openAllHelmets || _id == 0) {
			return true;
		}
		return m_openHelmetsIndex.IndexOf (_id) > -1 ? true : false;
	}

	public int currentHelmet {
		get {
			return m_currentHelmet;
		}
	}

	public void SetHelmet( int _id ) {
		// Skipped when unchanged; otherwise the head sprite updates and the choice is saved.
		if (m_currentHelmet == _id) {
			return;
		}
		m_currentHelmet = _id;
		SetCurrentHelmet (false); // показываем текущую каску на dummy
		GameSave.SetCurrentHat (m_currentHelmet);
	}

	public int HelmetsCount {
		get {
			return m_helmets.Count;
		}
	}

	public static HelmetManager instance {
		get {
			return m_instanceSingleton;
		}
	}

	public void GoToMenu() {
		StopAllCoroutines ();
	}
}
