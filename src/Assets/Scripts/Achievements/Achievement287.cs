/*
 * Start and Update are empty, leaving this achievement without progress.
 */
using UnityEngine;

public class Achievement287 : BaseAchievement
{
    void Start()
    {

    }


    void Update()
    {

    }
}
