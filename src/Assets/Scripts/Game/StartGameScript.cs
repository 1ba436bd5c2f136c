/*
 * Looks up the scene object named Game at startup and starts its game.
 */
using UnityEngine;

public class StartGameScript : MonoBehaviour
{
    private Game m_game;
    // Use this for initialization
    void Start ()
	{
        m_game = GameObject.Find("Game").GetComponent<Game>();
        m_game.StartGame();
    }
}
