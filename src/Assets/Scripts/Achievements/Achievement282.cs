/*
 * Start and Update do nothing, so no progress is tracked here.
 */
using UnityEngine;

public class Achievement282 : BaseAchievement
{
    void Start()
    {

    }


    void Update()
    {

    }
}
