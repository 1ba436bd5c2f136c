/*
 * Draws a ring arc whose sweep is a progress fraction of MAX_DEGREES_TO_DRAW, as a mesh of 40
 * inner and 40 outer vertices. SetVals clamps the fraction, skips repeats, rebuilds the arrays
 * with Setup and uploads them with Draw; Update refills colors and re-uploads each frame, so color
 * changes show on the next frame. Awake draws a full ring and sets a default sorting layer.
 */
using UnityEngine;

public class CircleProgressor : MonoBehaviour {

	public Color color = new Color(1, 1, 1, 1);

	public float MAX_DEGREES_TO_DRAW = 360;
	const int DOTS_COUNT = 40;
	float DEGREES_TO_DRAW;
	/// <summary>
	/// Stays 0 in this class, so the arc starts on the +x axis and runs counter-clockwise.
	/// </summary>
	float DEGREES_OFFSET;
	int m_vertCount;

	public float m_radius1 = 2;
	public float m_radius2 = 0.04f;



	Vector3[] _vertices;
	Vector3[] _normals;
	Color[] _colors;
	int[] indexes;

	private float _oldPercent = -1;
	public int m_orderInLayer;
	Renderer m_renderer;
	bool m_layerSet = false;
	Mesh _meshCashed;

	void Awake () {

		_meshCashed = GetComponent<MeshFilter>().mesh;

		SetVals (1, 1);

		if (!m_layerSet) {
			SetLayer("Weapons1Back", 21);
		}


	}

	public void SetLayer (string layer, int order) {
		m_layerSet = true;
		if (!m_renderer) {
			m_renderer = GetComponent<Renderer> ();
		}
		m_renderer.sortingLayerName = layer;
		m_renderer.sortingOrder = order;
	}

	public void SetSortingOrder(int order) {
		m_renderer.sortingOrder = order;
	}
	
	public void SetVals(int curr, int max) {
		
		float percent = (float)curr / ((float)max);
		
		SetVals (percent);
		
	}
	
	public void SetVals(float prc) {
		if (prc < 0) {
			prc = 0;
		}

		if (prc > 1) {
			prc = 1;
		}
		
		// _oldPercent starts at -1, so the first call always builds the mesh.
		if (_oldPercent == prc) {
			return ;
		}
		
		_oldPercent = prc;
		
		DEGREES_TO_DRAW = (float)MAX_DEGREES_TO_DRAW * prc;
		
		Setup();
		Draw ();
		
		
	}
	
	void Update() {
		UpdateColors();
		Draw ();
	}

	void Draw() {
		_meshCashed.Clear();

		_meshCashed.vertices = _vertices;
		_meshCashed.colors = _colors;
		
		_meshCashed.triangles = indexes;
	}

	void Setup() {
		
		m_vertCount = 40 * 2;
		
		_vertices = new Vector3[m_vertCount];
		_colors = new Color[m_vertCount];
		_normals = new Vector3[m_vertCount];
		indexes = new int[m_vertCount * 3];
		
		float angle = DEGREES_OFFSET;
		// Divided by 39 so the first and last of the 40 points land at the start and end of the
		// arc; 270 degrees gives steps of about 6.92.
		float deg = (float) DEGREES_TO_DRAW / (40 - 1);
		float c;
		float s;
		Vector3 p;
		Vector3 p1;
		
		for (int a = 0; a < m_vertCount; a += 2) {
			c = Mathf.Cos(angle / 180 * Mathf.PI);
			s = Mathf.Sin(angle / 180 * Mathf.PI);
			
			p = new Vector3(c * (float) m_radius1, s * (float) m_radius1, 0);
			p1 = new Vector3(c * (float) (m_radius1 + m_radius2), s * (float) (m_radius1 + m_radius2), 0);
			
			
			
			_vertices[a] = p;
			_vertices[a + 1] = p1;
			
			_colors[a] = color;
			_colors[a + 1] = color;
			
			_normals[a] = new Vector3(0, 0, 0);
			_normals[a + 1] = new Vector3(0, 0, 0);
			
			angle += deg;
		}
		
		int i = 0;
		
		// Each vertex forms a triangle with the next two, alternating winding so all face one way;
		// past the end, indices clamp to the last vertex, making the final triangles zero-area.
		for (int a = 0; a < m_vertCount; a++) {
			int _up = a + 1;
			int _up2 = a + 2;
			
			if (_up >= m_vertCount) {
				_up = m_vertCount - 1;
			}
			
			if (_up2 >= m_vertCount) {
				_up2 = m_vertCount - 1;
			}
			
			if (a % 2 > 0) {
				indexes[i] = a;
				indexes[i + 1] = _up;
				indexes[i + 2] = _up2;
			} else {
				indexes[i + 1] = a;
				indexes[i] = _up;
				indexes[i + 2] = _up2;
			}
			
			i += 3;
			
		}
	}
	
	public void SetBarColorMoreAmmo() {
		color = SimpleProgressor.myRed;
	}
	
	public void SetGreenBarColor() {
		color = SimpleProgressor.myGreen;
	}
	
	public void UpdateColors() {
		Color c = color;
		
		
		for (int a = 0; a < m_vertCount; a++) {
			_colors[a] = c;
		}
	}
}
