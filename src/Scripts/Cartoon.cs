/*
 * Plays a cutscene whose public Sound methods forward to UISounds cues. Start puts a hit block
 * under the Canvas and moves the cutscene to local z 3; a left click or the A button ends it once
 * skipping is allowed by the save or by CanBeSkipedNow. End removes the cutscene audio source and
 * destroys the hit block and itself.
 */
using UnityEngine;

public class Cartoon : MonoBehaviour {
	public GameObject m_cartoonHitBlockPrefab;

	private bool m_canSkip;
	private GameObject m_hitBlock;

	private void Start() {
		if (GameSave.CanSkipCartoon()) {
			m_canSkip = true;
		}

		m_hitBlock = Instantiate (m_cartoonHitBlockPrefab, GameObject.Find ("Canvas").transform);
		transform.localPosition = new Vector3 (0, 0, 3);
	}

	private void Update() {
		if (m_canSkip) {
			if (Input.GetMouseButtonDown (0) || Controller.GetButton (Controller.BUTTON_A)) {
				End ();
			}
		}
	}

	public void Sound_1() {
		UISounds.Cartoon_1 ();
	}

	public void Sound_2() {
		UISounds.Cartoon_2 ();
	}

	public void Sound_3() {
		UISounds.Cartoon_3 ();
	}

	public void Sound_4() {
		UISounds.Cartoon_4 ();
	}

	public void Sound_5() {
		UISounds.Cartoon_5 ();
	}

	public void Sound_6() {
		UISounds.Cartoon_6 ();
	}

	public void Sound_7() {
		UISounds.Cartoon_7 ();
	}

	public void End() {
		UISounds.RemoveCartoonAudioSource ();
		Destroy (m_hitBlock);
		Destroy (gameObject);
	}

	public void CanBeSkipedNow() {
		m_canSkip = true;
	}
}
