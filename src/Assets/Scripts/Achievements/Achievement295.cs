/*
 * Both Start and Update are empty; no progress exists for this one.
 */
using UnityEngine;

public class Achievement295 : BaseAchievement
{
    void Start()
    {

    }


    void Update()
    {

    }
}
