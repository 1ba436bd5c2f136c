/*
 * Keeps its GameObject alive across scene loads; Update is empty.
 */
using UnityEngine;

public class MyGoogleAnalytics : MonoBehaviour {
    
    void Start() {
        DontDestroyOnLoad(gameObject);
    }
    
    void Update() {
        
    }
}
