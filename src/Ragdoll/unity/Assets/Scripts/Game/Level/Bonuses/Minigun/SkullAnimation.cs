using UnityEngine;

public class SkullAnimation : MonoBehaviour
{
    MMinigunality m_minigunality;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Animation event; MMinigunality must be on the grandparent.
    /// </summary>
    public void BladeAttack()
    {
        m_minigunality = transform.parent.parent.GetComponent<MMinigunality>();
        m_minigunality.ShowSword();
    }
}
