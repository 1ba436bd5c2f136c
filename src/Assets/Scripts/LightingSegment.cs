/*
 * Draws a lightning bolt as a ribbon mesh: recursive midpoint displacement turns endpoints m_A and
 * m_B into an ordered list of jagged dots, BuildGeometry puts a vertex pair beside each dot,
 * BuildStatic stitches the pairs into a triangle strip, and Draw uploads the arrays. Init must run
 * first, since it allocates the lists and sizes every array from the first dot count. Segments
 * initialised at depth 1 spawn random branches through m_Lighting and fade themselves and their
 * branches over a timed lifetime in Update.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class LightingSegment : MonoBehaviour
{
	private int m_vertCount;
	private float m_size = 2f;
	private Vector3[] vertices;
	private Vector2[] uv;
	private Color[] colors;
	private int[] indexes;
	private Renderer m_renderer;
    public Color m_color;
	private float m_offsetFactor = 1f;
	/// <summary>
	/// Recursion limit: starting from a depth d below it, AddDot yields 2^(m_depth - d) + 1 dots,
	/// so d=1 with 8 gives 129 dots and 258 vertices.
	/// </summary>
	private int m_depth = 8;
	private int m_startDepth = 1;

	private List<Vector3> m_currDots;
	private List<GameObject> m_branches;
	private Vector3 m_A, m_B;

	private Lighting m_Lighting;
	private int m_maxBranches = 10;
	private int m_branchChance = 3;

	public float m_delayTime = 0;
	private float m_currTime = 0, m_maxTime = 1;
	private bool m_continue = false;

	private float deltaTime;

	private Vector3 aimA,offsetA,a1,a2,lastDot, preLastDot;
	private Vector3 aimB, offsetB, b1, b2;
	private Vector3 curr, next, aim, offset, p1, p2;
	private const float pi_180 = 57.295776f; 
	private const float pi_180_2 = 0.0017683882f; 

	void Start ()
	{
	}

	/// <summary>
	/// SetDivideCount must come before this, because later rebuilds write into the arrays sized
	/// here with the same dot count.
	/// </summary>
	public void Init (Vector3 A, Vector3 B, Lighting l, int depth, float size, float offset, float waitTime, Color color, int maxBranches, int branchChance)
	{
		m_maxTime = waitTime;
		m_branches = new List<GameObject> ();
		m_currDots = new List<Vector3>();
		m_A = A;
		m_B = B;

		m_Lighting = l;

        m_color = color;
		m_size = size;
		m_offsetFactor = offset;
		m_startDepth = depth;

		m_maxBranches = maxBranches;
		m_branchChance = branchChance;

		GenerateDots (m_currDots, depth);
		GenerateBranches (depth);

		m_vertCount = m_currDots.Count *2;
		vertices = new Vector3[m_vertCount];
		colors = new Color[m_vertCount];
		// Three slots per vertex, but only m_vertCount - 2 triangles are filled; the remaining
		// entries stay 0.
		indexes = new int[(m_vertCount) * 3];
		uv = new Vector2[m_vertCount];

		m_renderer = GetComponent<Renderer>();
		m_renderer.sortingLayerName = "FX";
		m_renderer.sortingOrder = 20;
		BuildGeometry ();
		BuildStatic ();
		Draw ();
	}

	/// <summary>
	/// Reshapes the bolt in place, then frees and destroys every branch before rolling new ones.
	/// </summary>
	public void Generate(int depth)
	{
		GenerateDots (m_currDots, depth);
		BuildGeometry ();
		Draw ();

		for (int i=0; i<m_branches.Count; i++) 
		{
			m_branches[i].GetComponent<LightingSegment>().Destroy();
			Destroy(m_branches[i]);
		}

		m_branches.Clear ();
		GenerateBranches (depth);
	}

	public void Destroy()
	{
		m_Lighting = null;
		vertices = null;
		uv = null;
		colors = null;
		indexes = null;
		m_currDots.Clear ();
		m_currDots = null;
	}

    public void SetColor(Color c)
    {
        m_color = c;
    }

	void Update()
	{
		deltaTime = Time.deltaTime;
		if (m_startDepth == 1) {
			if (m_delayTime > 0) {
				m_delayTime -= deltaTime;
			}
			if (m_delayTime <= 0) {
				m_currTime -= deltaTime;
				// Restarts the lifetime and reshapes only while continue is set; otherwise
				// m_currTime keeps falling and ended stays true.
				if (m_currTime < 0 && m_continue) {
					m_currTime = m_maxTime;
					Generate (1);
				}
			}
			// With m_maxTime 1 and m_currTime 0.25, RGB is scaled to 25%; alpha is kept.
			SetFadeMultipler (m_currTime / m_maxTime);
		}
	}

	void Draw ()
	{
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = indexes;
	}

	/// <summary>
	/// Pair k sits m_size either side of dot k; (-y, x) turns a direction 90 degrees
	/// counter-clockwise in XY. End pairs are perpendicular to the end segments, inner pairs follow
	/// the bisector of the turn.
	/// </summary>
	void BuildGeometry ()
	{
		
		aimA = (m_currDots[1] - m_currDots[0]);
		aimA.Normalize ();

		offsetA = new Vector3 (-aimA.y, aimA.x);

		a1 = m_currDots [0] + offsetA * m_size;
		a2 = m_currDots [0] - offsetA * m_size;

		vertices [0] = a1;
		vertices [1] = a2;

		lastDot = m_currDots [m_currDots.Count - 1];
		preLastDot = m_currDots [m_currDots.Count - 2];
		aimB = (lastDot - preLastDot);
		aimB.Normalize();

		offsetB = new Vector3(-aimB.y, aimB.x);

		b1 = lastDot + offsetB * m_size;
		b2 = lastDot - offsetB * m_size;

		vertices [m_vertCount - 2] = b1;
		vertices [m_vertCount - 1] = b2;


		int currIndex = 2;
		float angle, currAngle, angleBetween;

		for (int i = 1; i < m_currDots.Count - 1; i++)
		{
			//angle
			curr = (m_currDots[i] - m_currDots[i - 1]);
			next = (m_currDots[i+1] - m_currDots[i]);
			angleBetween = AngleBetweenVectors(curr, next);

			//temp vars
			aim = (m_currDots[i + 1] - m_currDots[i]);
			aim.Normalize();

			currAngle = GetAngle(aim);
			// Example: incoming (1,0), outgoing (0,1): the turn is +90 and the outgoing angle 90,
			// so the offset uses 45 degrees.
			angle = currAngle - angleBetween / 2;
			aim = SetAngle(aim, angle);
			offset = new Vector3(-aim.y, aim.x);

			p1 = m_currDots[i] + offset * m_size;
			p2 = m_currDots[i] - offset * m_size;

			//Set vertices
			vertices[currIndex] = p1;
			currIndex++;

			vertices[currIndex] = p2;
			currIndex++;
		}
	}

	/// <summary>
	/// Winding alternates with parity so all strip triangles face the same way: i=0 gives (1,0,2),
	/// i=1 gives (1,2,3). U runs i/m_vertCount along the bolt, so with 258 vertices the last pair
	/// gets 256/258.
	/// </summary>
	void BuildStatic ()
	{
		int addIndex = 0;
		for (int i = 0; i < m_vertCount - 2; i++) {
			int second = (i + 1);
			int third = (i + 2);

			if (i % 2 > 0) 
			{
				indexes [addIndex] = i;
				indexes [addIndex + 1] = second;
				indexes [addIndex + 2] = third;
			}
			else 
			{
				indexes [addIndex + 1] = i;
				indexes [addIndex] = second;
				indexes [addIndex + 2] = third;
			}

			addIndex += 3;
		}

		float v;
		for (int i=0; i<m_vertCount; i+=2) 
		{
			v = (float) i / (float) (m_vertCount);
			uv [i] = new Vector2 (v, 0);
			uv [i + 1] = new Vector2 (v, 1);

			colors [i] = m_color;
			colors		 [i + 1] = m_color;
		}
	}

	void GenerateDots (List<Vector3> dots, int depth)
	{
		dots.Clear ();
		dots.Add (m_A);
		AddDot (m_A, m_B, depth, m_offsetFactor, dots);
		dots.Add (m_B);

	}

	/// <summary>
	/// Each dot rolls an integer 0 to 99 and branches when the roll is below m_branchChance, so 3
	/// means about 3% per dot, capped at m_maxBranches and only at depth 1.
	/// </summary>
	public void GenerateBranches(int depth)
	{
		int branchCounter = 0;
		int dotsCount = m_currDots.Count;
		for (int i = 0; i < dotsCount; i++) 
		{
			Vector3 startDot = m_currDots [i];
			float hasBranch = Random.Range (0, 100);
			if (hasBranch < m_branchChance && branchCounter < m_maxBranches && depth == 1) {
				branchCounter++;
				GameObject newbranch = m_Lighting.AddBranch(startDot, m_size, m_offsetFactor);
				m_branches.Add (newbranch);
			}
		}
	}
		
	/// <summary>
	/// Recursing left before adding the midpoint and right after keeps the dots ordered from A to
	/// B. The offset is A-B turned 90 degrees, so the displacement is currOffset times the segment
	/// length and halves each level; rolls 51 to 99 pick the positive side.
	/// </summary>
	void AddDot (Vector3 A, Vector3 B, int depth, float currOffset, List<Vector3> dots)
	{
		Vector3 toPoint = B - A;
		toPoint /= 2;
		Vector3 midpoint = A + toPoint;
		Vector3 perpendicular = A - B;
		Vector3 offset = new Vector3 (-perpendicular.y, perpendicular.x);

		int direction = Random.Range(0, 100);
		float off = 0f;
		if (direction > 50)
		{
			off = currOffset;
		}
		else 
		{
			off = -currOffset;
		}

		offset *= off;
		Vector3 addMidpoint = midpoint + offset;
		depth++;
		if (depth < m_depth) {
			AddDot (A, addMidpoint, depth, currOffset, dots);
		}
		dots.Add (addMidpoint);
		if (depth < m_depth) {
			AddDot (addMidpoint, B, depth, currOffset, dots);
		}
	}

	/// <summary>
	/// Signed turn in degrees, positive counter-clockwise in XY; 0 for NaN or a normalised dot
	/// above 0.99.
	/// </summary>
	protected float AngleBetweenVectors(Vector3 v1, Vector3 v2) 
	{
		Vector3 from = v1;
		Vector3 to = v2;


		float dot = Vector3.Dot(to,from);

		if (dot > 1.0f) {
			dot = 1f;
		} 
		else if (dot < -1.0f) {
			dot = -1f;
		}

		dot /= to.magnitude * from.magnitude;

		float angle = Mathf.Acos(dot);
		float ToDegrees = angle * 180f / Mathf.PI;

		Vector3 cross = Vector3.Cross(to,from);
		ToDegrees *= Mathf.Sign(-cross.z);

		if (float.IsNaN(ToDegrees) || (dot > 0.99 && dot < 1.01)) {
			return 0;
		}

		return ToDegrees;
	}

	/// <summary>
	/// Angle from +x in 0 to 360; acos covers only 0 to 180, so negative y is mirrored: (0,-1)
	/// gives 270.
	/// </summary>
	public static float GetAngle(Vector3 vec)
	{
		Vector3 normVec = vec;
		normVec.Normalize();
		float angle = Mathf.Acos(normVec.x) * 180f / Mathf.PI;

		if (normVec.y < 0) {
			angle = 360 - angle;
		}

		return angle;
	}

	public static Vector3 SetAngle(Vector3 vec, float angle)
	{
		Vector3 newVec = vec;
		newVec.x = Mathf.Cos(angle / 180f * Mathf.PI);
		newVec.y = Mathf.Sin(angle / 180f * Mathf.PI);

		return newVec;
	}

	/// <summary>
	/// Forces black while a delay is pending and passes the same multiplier to every branch.
	/// </summary>
	public void SetFadeMultipler (float mult)
	{
		if (m_delayTime > 0) {
			mult = 0;
		}

		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Color newColor = new Color (m_color.r * mult, m_color.g * mult, m_color.b * mult, m_color.a);
		for (int i=0; i<m_vertCount; i++) 
		{
			colors [i] = newColor;
		}

		mesh.colors = colors;

		if (m_branches != null) {
			for (int i = 0; i < m_branches.Count; i++) {
				m_branches [i].GetComponent<LightingSegment> ().SetFadeMultipler (mult);
			}
		}
	}

	/// <summary>
	/// Ignored while continue is set, like SetCurrTime.
	/// </summary>
	public void SetDelayTime (float time)
	{
		if (!m_continue) {
			m_delayTime = time;
		}
	}

	/// <summary>
	/// Refreshes only the dots, at depth 1; the mesh is not rebuilt here.
	/// </summary>
	public void SetOffset (float val)
	{
		m_currDots.Clear ();
		m_offsetFactor = val;
		GenerateDots (m_currDots, 1);
	}

	public void RegenerateDots (Vector3 A, Vector3 B)
	{
		m_A = A;
		m_B = B;
		GenerateDots (m_currDots, 1);
	}

	public bool ended
	{
		get{ return m_currTime <= 0;}
	}

	public void SetNeedContinue (bool flag)
	{
		m_continue = flag;
	}

	public void SetCurrTime (float val)
	{
		if (!m_continue) {
			m_currTime = val;
		}
	}

	/// <summary>
	/// Rescales each inner dot's distance along the old A-B direction by newDist/oldDist, keeping
	/// its sideways offset: old length 10, new 20, a dot projecting 4 along becomes dirAB*8 plus
	/// that offset. oldDist must not be 0.
	/// </summary>
	public void StretchDots (Vector3 newBPos)
	{
		float oldDist = Vector3.Distance (m_A, m_B);
		float newDist = Vector3.Distance (m_A, newBPos);
		float mult = newDist / oldDist;
		Vector3 dirAB = m_B - m_A;
		dirAB.Normalize ();

		for (int i=1; i<m_currDots.Count - 1; i++) 
		{
			Vector3 p = m_currDots [i];
			Vector3 nearestPointOnAB = HandyFunctions.NearestPointOnLine(m_A, m_B, p, false, false);

			Vector3 lenToAB = p - nearestPointOnAB;

			float distFromAToNearestPoint = Vector3.Distance (m_A, nearestPointOnAB);
			float perc = distFromAToNearestPoint / oldDist;

			Vector3 newPoint = dirAB * newDist * perc + lenToAB;
			m_currDots [i] = newPoint;
		}
		m_currDots [m_currDots.Count - 1] = newBPos;
		m_B = newBPos;
		BuildGeometry();
		Draw();
	}

	public void SetDivideCount(int count)
	{
		m_depth = count;
	}

}
