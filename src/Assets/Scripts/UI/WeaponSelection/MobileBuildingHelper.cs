/*
 * Component with empty Start and Update; it adds no behavior.
 */
using UnityEngine;

public class MobileBuildingHelper : MonoBehaviour {
    void Start() {
        
    }
    
    void Update() {
        
    }
}
