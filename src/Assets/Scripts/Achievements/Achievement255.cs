/*
 * Start and Update are empty, so this achievement tracks no progress.
 */
using UnityEngine;

public class Achievement255 : BaseAchievement
{
    void Start()
    {
        
    }


    void Update()
    {
        
    }
}
