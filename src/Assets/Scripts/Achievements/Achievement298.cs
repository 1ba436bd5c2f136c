/*
 * Empty Start and Update methods; no state or progress is kept.
 */
using UnityEngine;

public class Achievement298 : BaseAchievement
{
    void Start()
    {

    }


    void Update()
    {

    }
}
