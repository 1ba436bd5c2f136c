/*
 * Animation event that starts the cake's delayed drop through the parent Cupcakeality.
 */
using UnityEngine;

public class CupcakealityAnim : MonoBehaviour
{
    public void ScaleEnded()
    {
        GetComponentInParent<Cupcakeality>().Drop();
    }
}
