/*
 * Persists across scenes and creates hiders as its own children, so DestroyAllHiders can remove
 * them all at once.
 */
using UnityEngine;

public class WeaponsHideManager : MonoBehaviour 
{
    public GameObject m_hiderPrefab;

	void Start () 
	{
        DontDestroyOnLoad(gameObject);
	}

    void Update () 
	{
		
	}

    public GameObject CreateHider(Vector3 pos, Quaternion rotation)
    {
        GameObject hider = Instantiate(m_hiderPrefab, pos, rotation, transform);

        return hider;
    }

    public void DestroyAllHiders()
    {
        foreach (Transform child in transform)
        {
            // Destroy is deferred to the end of the frame, so the loop stays valid.
            Destroy(child.gameObject);
        }
    }
}
