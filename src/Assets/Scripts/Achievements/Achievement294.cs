/*
 * Start and Update have no body, so nothing is counted.
 */
using UnityEngine;

public class Achievement294 : BaseAchievement
{
    void Start()
    {

    }


    void Update()
    {

    }
}
