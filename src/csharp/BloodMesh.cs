/*
 * Builds a quad the size of the main camera's orthographic view, centred on this object, with UVs
 * that span the whole texture, and gives it to the MeshFilter.
 */
using UnityEngine;

public class BloodMesh : MonoBehaviour {

	void Start() {
		//initialize vertices
		Vector3[] newVertices = new Vector3[4];
		int[] newTriangles = new int[6];
		Vector2[] newUV = new Vector2[4];

		// With an orthographic size of 5 and aspect 1.6, the quad is 16 by 10 world units.
		float width = 2 * Camera.main.orthographicSize * Camera.main.aspect;
		float height = 2 * Camera.main.orthographicSize;

		newVertices[0] = new Vector3(-width/2,-height/2, 0);
		newVertices[1] = new Vector3(-width/2, height/2, 0);
		newVertices[2] = new Vector3(width/2, height/2, 0);
		newVertices[3] = new Vector3(width/2, -height/2, 0);
	
		// Two triangles, 0-1-2 and 0-2-3, share the diagonal from the bottom-left to the top-right
		// corner.
		newTriangles[0] = 0;
		newTriangles[1] = 1;
		newTriangles[2] = 2;
		newTriangles[3] = 0;
		newTriangles[4] = 2;
		newTriangles[5] = 3;

		newUV[0] = new Vector2(0,0);
		newUV[1] = new Vector2(0,1);
		newUV[2] = new Vector2(1,1);
		newUV[3] = new Vector2(1,0);

		//create new mesh object
		Mesh newMesh = new Mesh();
		newMesh.vertices = newVertices;
		newMesh.triangles = newTriangles;
		newMesh.uv = newUV;

		//setup mesh filter component to hold the mesh
		gameObject.GetComponent<MeshFilter>().mesh = newMesh;
	}
	
}
