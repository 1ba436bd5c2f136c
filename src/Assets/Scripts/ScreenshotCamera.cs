using System.IO;
using UnityEngine;

// Photographs the room when it is saved (SaveRoomGUI, LoadRoomGUI): the picture that LoadRoomGUI shows as <name>.png.
public class ScreenshotCamera : MonoBehaviour
{
	[SerializeField]
	private RenderTexture m_renderTexture;
	[SerializeField]
	private Camera m_camera;

	public void SaveScreenshot(string _name)
	{
		m_camera.Render();
		RenderTexture.active = m_renderTexture;

		Texture2D image = new Texture2D(m_renderTexture.width, m_renderTexture.height, TextureFormat.ARGB32, false);
		image.ReadPixels(new Rect(0.0f, 0.0f, image.width, image.height), 0, 0, false);
		image.Apply();

		RenderTexture.active = null;
		File.WriteAllBytes(Application.persistentDataPath + "/" + _name + ".png", image.EncodeToPNG());
	}
}
