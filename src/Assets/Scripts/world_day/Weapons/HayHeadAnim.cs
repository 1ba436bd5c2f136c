/*
 * Animation-event receiver under Hay's head that starts its fatality flame stream.
 */
using UnityEngine;

public class HayHeadAnim : MonoBehaviour
{

    private void Start()
    {

    }

    private void Update()
    {

    }

    public void EnableParticles()
    {
        transform.parent.parent.GetComponent<Hay>().EnableFatalityParticles();
    }
}
