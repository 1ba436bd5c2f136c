/*
 * Screen renders m_camera into the render texture and swaps this object's children for a single
 * sprite built from that image on the decals layer, scaled to fill the main camera's view. The
 * camera is enabled only for that render.
 */
using UnityEngine;

public class combiner : MonoBehaviour
{
	[SerializeField]
	private RenderTexture m_renderTexture;
	[SerializeField]
	private Camera m_camera;

	GameObject screen;

	bool m_needScreen = false;

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	void Screen()
	{
		m_camera.enabled = true;
		m_camera.Render();

		// Destroy takes effect only at the end of the frame, so the child count stays fixed and
		// the loop reaches every old child.
		for (int i=0;i<transform.childCount;i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}

		screen = new GameObject();
		screen.name = "screen";
		screen.transform.parent = transform;
		screen.layer = LayerMask.NameToLayer("decals");

		// ReadPixels copies from the active render texture, so it has to be set before the read
		// and cleared afterwards.
		RenderTexture.active = m_renderTexture;

		SpriteRenderer sr;
		sr = screen.AddComponent<SpriteRenderer>();
		
		// At 100 pixels per unit, a size of 5 and aspect 1.6 give h 1000 and w 1600; the scale
		// stretches the texture to that view.
		int h = (int)(Camera.main.orthographicSize * 2 * 100);
		int w = (int)(h * Camera.main.aspect);

		Texture2D image = new Texture2D(m_renderTexture.width, m_renderTexture.height, TextureFormat.ARGB32, false);
		image.ReadPixels(new Rect (0.0f, 0.0f, image.width, image.height), 0, 0, false);
		image.Apply ();

		Sprite s = Sprite.Create (image, new Rect (0, 0, image.width, image.height), new Vector2 (0.5f, 0.5f), 100);

		sr.sprite = s;
		screen.transform.localScale = new Vector3(w / (float)m_renderTexture.width, h / (float)m_renderTexture.height, 1);

		RenderTexture.active = null;


		m_camera.enabled = false;
	}
}
