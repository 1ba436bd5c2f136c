using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Animation event: sets quarter speed and moves the animator to state -1.
    /// </summary>
    public void SlowTime()
    {
        Game.instance.SetSpeed(0.25f);
        GetComponent<Animator>().SetInteger("state_id", -1);
    }

    public void StartFire()
    {
        // Needs MGuillotinality on the grandparent.
        transform.parent.parent.GetComponent<MGuillotinality>().StartFire();
    }

}
