/*
 * Both methods are empty, so this achievement records no progress.
 */
using UnityEngine;

public class Achievement278 : BaseAchievement
{
    void Start()
    {

    }


    void Update()
    {

    }
}
