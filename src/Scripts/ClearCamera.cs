/*
 * Makes its camera render into a new square RenderTexture, passes that texture to the clean-screen
 * material, and switches the culling mask between a fatality layer set and a normal one.
 */
using UnityEngine;

public class ClearCamera : MonoBehaviour
{
	[SerializeField] private Material _cleanScreenMaterial;
	private Camera m_camera;
	
	void Awake() {
		m_camera = GetComponent<Camera>();
		UpdateRenderTextureResolution();
	}
	
	private void UpdateRenderTextureResolution() {
		float resolutionScaling = 1;
		resolutionScaling = 1;
		
		if ((m_camera != null)) {
			
			int maxResolution1024 = 2048;
			maxResolution1024 = 1024;
			
			// Each side is capped at 1024 and the texture uses the larger one, so 1920x1080 gives
			// 1024 by 1024 and 800x600 gives 800 by 800.
			int width = Mathf.Min((int)(Screen.width * resolutionScaling), maxResolution1024);
			int height = Mathf.Min((int)(Screen.height * resolutionScaling), maxResolution1024);
			
			int maxResolution = Mathf.Max(width, height);

			RenderTexture renderTexture = new RenderTexture(maxResolution, maxResolution, 0);
			renderTexture.useMipMap = false;
			m_camera.targetTexture = renderTexture;
			
			if (_cleanScreenMaterial != null)
			{
				_cleanScreenMaterial.mainTexture = renderTexture;
			}
			
			float h = m_camera.orthographicSize * 200 / height;
			m_camera.orthographicSize = height * h / 200;
			
		}
	}
	
	public void FatalityMode() {
		int i = LayerMask.GetMask("ragdoll", "ragdoll_arms", "ragdoll_legs", "background", "fatality", "decals", "FX");
		m_camera.cullingMask = i;
	}
	
	public void NormalMode() {
		int i = LayerMask.GetMask("ragdoll", "ragdoll_arms", "ragdoll_legs", "background", "decals", "weapon", "flying_axe", "Water", "Default", "FX", "bullet", "bullet_ignore_ragdoll", "ignore_collision");
		
		m_camera.cullingMask = i;
	}
}
