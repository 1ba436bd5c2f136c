/*
 * Empty Start and Update bodies; this achievement tracks nothing.
 */
using UnityEngine;

public class Achievement286 : BaseAchievement
{
    void Start()
    {

    }


    void Update()
    {

    }
}
