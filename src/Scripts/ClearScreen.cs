/*
 * Runs a screen wipe: Clear turns on the clear camera, and after one frame the captured image is
 * shown on the plane, the requested action runs, and a line sweeps across while the plane's offset
 * follows progress. Stop hides everything, optionally starts a new ragdoll, and reshows the clear
 * button after the grid-clearing actions.
 */
using UnityEngine;

public class ClearScreen : MonoBehaviour {
	float m_progress;
	GameObject m_line;
	GameObject m_plane;
	GameObject m_camera;
	
	bool m_screenMade = false;
	bool m_needScreen;
	bool m_inClear = false;
	ClearPlane m_clearPlane;
	int m_doAfterClear;
	
	Game m_game;
	PlacementGrid m_grid;
	
	public const int CLEAR_ALL     = 1;
	public const int CLEAR_FLOOR   = 2;
	public const int CLEAR_ROOF    = 3;
	public const int CLEAR_CENTER  = 4;
	public const int CLEAR_WALLS   = 5;
	public const int NEW_RAGDOLL   = 6;
	
	void Start () {
		m_line = transform.Find("clear_line").gameObject;
		m_plane = transform.Find("ClearPlane").gameObject;
		m_camera = transform.Find("Clear Camera").gameObject;
		
		m_game = GameObject.Find("Game").GetComponent<Game>();
		m_grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
		
		m_clearPlane = m_plane.GetComponent<ClearPlane>();
		
		DontDestroyOnLoad(gameObject);
		Stop (false);
	}
	
	float m_speed = 1.5f;
	/// <summary>
	/// Chosen per action when the wipe starts and passed to Stop; only NEW_RAGDOLL sets it true.
	/// </summary>
	bool m_needRagdoll = true;
	
	void Update () {
		float PASS = 9.6f;
		
		if (m_inClear) {
			bool timeToRagdoll = false;
			// Reached on the second Update after Clear, once the camera has had a frame to render.
			if (m_needScreen && m_screenMade) {
				m_camera.SetActive(false);
				m_plane.SetActive(true);
				m_line.SetActive(true);

				switch (m_doAfterClear) {
				case NEW_RAGDOLL:
					m_game.AfterClearScreen();
					m_needRagdoll = true;
					break;
				case CLEAR_ALL:
					m_grid.DoCLearAll();
					m_needRagdoll = false;
					break;
				case CLEAR_WALLS:
					m_grid.DoClearWalls();
					m_needRagdoll = false;
					break;
				case CLEAR_CENTER:
					m_grid.DoClearCenter();
					m_needRagdoll = false;
					break;
				case CLEAR_FLOOR:
					m_grid.DoClearFloor();
					m_needRagdoll = false;
					break;
				case CLEAR_ROOF:
					m_grid.DoClearCeiling();
					m_needRagdoll = false;
					break;
				}



				m_progress = 0;
				m_needScreen = false;
				m_screenMade = false;
			}
			
			if (m_inClear) {
				m_progress += Time.deltaTime * m_speed;
				
				// The line moves from x -9.6 to 9.6 as progress goes 0 to 1, passing 0 at 0.5; at
				// speed 1.5 the sweep lasts about 0.67 seconds.
				m_line.transform.localPosition = new Vector3(-PASS + PASS * 2 * m_progress, m_line.transform.localPosition.y, m_line.transform.localPosition.z);
				m_clearPlane.SetOffset(m_progress);
				
				if (m_progress > 1f) {
					Stop (m_needRagdoll);
				}
			}
			
			
			
			// Set after the first frame with the camera on, so the next Update swaps to the plane
			// and resets progress.
			if (m_needScreen) {
				m_screenMade = true;
			}
		}
	}
	
	public void Clear(int doAfterClear) {
		m_doAfterClear = doAfterClear;
		m_progress = 0;
		m_inClear = true;
		m_needScreen = true;
		
		m_camera.SetActive(true);
		
		Game.instance.guiManager.GetBuildingGUI().HideClearButton();
		
		UISounds.CleanScreen();
	}
	
	/// <summary>
	/// Start calls this with false, so the first hide spawns no ragdoll, and m_doAfterClear is
	/// still 0 then, so the clear button is not shown.
	/// </summary>
	void Stop(bool newRagdoll = true) {
		m_inClear = false;
		m_plane.SetActive(false);
		m_camera.SetActive(false);
		
		
		
		m_camera.GetComponent<ClearCamera>().NormalMode();
		m_line.SetActive(false);
		
		if (newRagdoll) {
			m_game.NewRagdoll();
			GUIManager.instance.ShowGrid();
		}
		
		if (m_doAfterClear == CLEAR_ALL || m_doAfterClear == CLEAR_CENTER || m_doAfterClear == CLEAR_FLOOR  || m_doAfterClear == CLEAR_ROOF || m_doAfterClear == CLEAR_WALLS) {
			GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI().ShowClearButton();
		}
	}
	
	/// <summary>
	/// Finds the camera itself if needed, so it works before Start runs.
	/// </summary>
	public ClearCamera GetClearCam() {
		if (!m_camera) {
			m_camera = transform.Find("Clear Camera").gameObject;
		}
		return m_camera.GetComponent<ClearCamera>();
	}
	
	public bool inClear {
		get {
			return m_inClear;
		}
	}
}
