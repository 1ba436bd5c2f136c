/*
 * Puts this renderer on the FX sorting layer at order 20.
 */
using UnityEngine;

public class CensoTextMesh : MonoBehaviour
{

	void Start ()
	{
		GetComponent<Renderer>().sortingLayerName = "FX";
		GetComponent<Renderer>().sortingOrder = 20;
	}

	void Update ()
	{
	
	}
}
