/*
 * Keeps its renderer on the FX sorting layer at order 1014 across scene loads and passes a wipe
 * offset to its material's _offset property, fetching the material on first use.
 */
using UnityEngine;

public class ClearPlane : MonoBehaviour {
	Material m_mat;
	Renderer m_renderer;
	
	void Start () {
		m_renderer = GetComponent<Renderer>();
		m_renderer.sortingOrder = 1014;
		m_renderer.sortingLayerName = "FX";
		DontDestroyOnLoad(gameObject);
	}
	
	public void SetOffset(float val) {
		if (!m_mat) {
			m_mat = GetComponent<MeshRenderer>().material;
		}
		
		m_mat.SetFloat("_offset", val);
	}
}
