/*
 * Start and Update are both empty, so no progress is kept.
 */
using UnityEngine;

public class Achievement269 : BaseAchievement
{
    void Start()
    {

    }


    void Update()
    {

    }
}
