/*
 * Waits three seconds after start, then destroys its own object and loads the "video_permission"
 * scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoScene : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(DestroyMsg());
    }
	
    IEnumerator DestroyMsg()
    {
        yield return new WaitForSeconds(3f);

        Destroy(this.gameObject);
        SceneManager.LoadScene("video_permission");
    }

    void Update()
    {
        
    }
}
