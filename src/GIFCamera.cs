/*
 * Holds a camera, a render texture and a list of Texture2D frames; the constants give a replay
 * length of 30 × 10 = 300 frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class GIFCamera : MonoBehaviour
{
    Camera renderCamera;
    RenderTexture renderTexture;

    const int REPLAY_FPS = 30;
    const int REPLAY_TIME_SEC = 10;
    const int TOTAL_REPLAY_FRAMES = REPLAY_FPS * REPLAY_TIME_SEC;

    float m_waitTime;

    public List<Texture2D> m_replay = new List<Texture2D>();

    void Start()
    {
    }

    void Update()
    {
    }

}
