/*
 * Drives a mask quad and a decal quad, each seen by its own camera. Start finds the children,
 * hides them, and picks the background texture by game mode, with a desert-only center mask.
 * NeedGenerateMask turns the children on and asks LateUpdate to run GenerateMask, which enables
 * both cameras for one frame when needMask is above 0; the next Update disables them.
 * SetParameters places and sizes the quads on the first Update and again in each delayed SetOn
 * step.
 */
using UnityEngine;
using System.Collections;


public class MaskManager : MonoBehaviour {

		public Texture			m_labBackground;
		public Texture			m_desertBackground;
		public Texture			m_dungeonBackground;
		GameObject				m_maskBack;
		GameObject				m_maskDecal;
		bool 					m_needGenerateMask = false;
		Color					m_decalMaskBackColor = new Color();
		Camera 					m_cameraMask;
		Camera 					m_cameraDecal;
		bool					m_hideCam = false;
		static int				m_maskObject = 0;
		bool 					m_isParameterSet = false;
		/// <summary>
		/// Starts at 0, so the first Update runs SetParameters once.
		/// </summary>
		float 					m_parameterSetOffset;


		/// <summary>
		/// Static, shared by every MaskManager: GenerateMask skips at 0 or below, and SetOn(true)
		/// skips at exactly 0.
		/// </summary>
		public static int needMask { get
				{ return m_maskObject; }
			set
				{ m_maskObject = value; }
		}

		void Start () {
			m_cameraMask = transform.Find("MaskCamera").GetComponent<Camera>();
			m_cameraDecal = transform.Find("DecalCamera").GetComponent<Camera>();

			m_maskBack = transform.Find("backForSpike").gameObject;
			m_maskDecal = transform.Find("deculForMask").gameObject;
			
			SetOn(false);

			m_skinManager = SkinManager.instance;
			transform.Find("centerMaskDesert").gameObject.SetActive(false);
			var back = m_labBackground;
			if(GameMode.GetGameMode() == GameMode.M_DESERT)
			{
				back = m_desertBackground;
				transform.Find("centerMaskDesert").gameObject.SetActive(true);
			}
			else  if(GameMode.GetGameMode() == GameMode.M_DUNGEON)
				back = m_dungeonBackground;

			m_maskBack.GetComponent<MeshRenderer> ().sharedMaterial.SetTexture("_MainTex", back);

		}

		void  Update ()
		{
			if(m_hideCam)
			{
				m_cameraMask.enabled = false;
				m_cameraDecal.enabled = false;
				m_cameraMask.gameObject.SetActive(false);
				m_cameraDecal.gameObject.SetActive(false);
				m_hideCam = false;
			}

			if (!m_isParameterSet)
			{
				m_parameterSetOffset -= Time.deltaTime;
				if (m_parameterSetOffset <= 0)
				{
					m_isParameterSet = true;
					SetParameters();
				}
			}
		}

		void LateUpdate ()
			{
			if (m_needGenerateMask) {
				m_needGenerateMask = false;
				GenerateMask ();
			}

		}


		public void GenerateMask ()
			{
			if (needMask <= 0)
				return;

			m_decalMaskBackColor = m_skinManager.skin.bloodColor;

			m_decalMaskBackColor.a = 0;


			m_cameraMask.gameObject.SetActive(true);
			m_cameraMask.enabled = true;
			m_cameraDecal.gameObject.SetActive(true);
			m_cameraDecal.enabled = true;

			// Update switches both cameras off next frame, so they render once.
			m_hideCam = true;
		}

  public void Restart()
  {
    SetMaskDecalLayer(false);
  }


		private bool m_isMaskGenerated = false;

		private SkinEnum m_prevSkin;
		private SkinManager m_skinManager;

		public void NeedGenerateMask ()
			{
			if (!m_isMaskGenerated)
				SetOn (true);
			m_needGenerateMask = true;
		}

		/// <summary>
		/// Traced for SetOn(false) with needMask 1 and the mask off: NeedGenerateMask calls
		/// SetOn(true), which starts a coroutine turning children on; StopAllCoroutines then
		/// cancels it, and a new coroutine turns them off, with generation still flagged.
		/// </summary>
		public void SetOn (bool _val)
			{
			if (!_val)
				{
				NeedGenerateMask ();
				StopAllCoroutines ();
			}

			if (needMask == 0 && _val)
				return;

			m_isMaskGenerated = _val;


			StartCoroutine (SetOnOffset (_val));
		}

		IEnumerator SetOnOffset (bool _val)
    {
      yield return new WaitForSeconds(0.001f);
      SetParameters();
      int countChild = gameObject.transform.childCount;
      for (int a = 0; a < countChild; a++)
      {
        // Both center masks keep their own active state; Start sets the desert one.
        if (gameObject.transform.GetChild(a).name != "centerMask" && gameObject.transform.GetChild(a).name != "centerMaskDesert")
          gameObject.transform.GetChild(a).gameObject.SetActive(_val);
      }
    }

		void SetParameters ()
		{
			if(GameMode.GetGameMode() == GameMode.M_DUNGEON)
				m_maskBack.transform.localPosition = new Vector3(-0.01f, 0.01f);
			else if(GameMode.GetGameMode() == GameMode.M_DESERT)
				m_maskBack.transform.position = new Vector3 (0, -0.29f, 0);
			else
				m_maskBack.transform.position = new Vector3 (0, -0.25f, 0);
			// Both quads get 20.48 by 20.48 on one sorting layer; order 57 draws the decal above
			// the back at 56.
			m_maskBack.GetComponent<MeshQuad> ().SetWidth (20.48f);
			m_maskBack.GetComponent<MeshQuad> ().SetHeight (20.48f);
			m_maskBack.GetComponent<MeshRenderer> ().sortingLayerName = "Weapons1Back";
			m_maskBack.GetComponent<MeshRenderer> ().sortingOrder = 56;

			m_maskDecal.transform.position = new Vector3 (0, -0.25f, 0);
			m_maskDecal.GetComponent<MeshQuad> ().SetWidth (20.48f);
			m_maskDecal.GetComponent<MeshQuad> ().SetHeight (20.48f);
			m_maskDecal.GetComponent<MeshRenderer> ().sortingLayerName = "Weapons1Back";
			m_maskDecal.GetComponent<MeshRenderer> ().sortingOrder = 57;
		}







		public void SetFatalityMode ()
			{
		}

		public void SetNormalMode ()
			{

		}

		public void SetMaskDecalLayer (bool _forFatality)
			{

		}
	}
