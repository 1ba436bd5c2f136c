/*
 * Start and Update have empty bodies, so nothing is tracked.
 */
using UnityEngine;

public class Achievement267 : BaseAchievement
{
    void Start()
    {

    }


    void Update()
    {

    }
}
