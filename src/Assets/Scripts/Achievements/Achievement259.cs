/*
 * Both Start and Update are empty; no progress is recorded here.
 */
using UnityEngine;

public class Achievement259 : BaseAchievement
{ 
    void Start()
    {

    }


    void Update()
    {

    }
}
