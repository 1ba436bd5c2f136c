/*
 * Writes the fixed version string into the Text component on this GameObject at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameVersion : MonoBehaviour
{
    const string GAME_VERSION = "3.0";

    Text m_version;

    void Start()
    {
        m_version = GetComponent<Text>();
        m_version.text = GAME_VERSION;
    }

    void Update()
    {
    }
}
