using UnityEngine;

public class MySteamAchievements : MonoBehaviour {

    // Use this for initialization
    void Start() {
    
    }
}
