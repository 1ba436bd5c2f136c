/*
 * Graph node tied to a Transform; GetPos returns its current world x and y, dropping z.
 */
using UnityEngine;

public class NavGraphNode : GraphNode
{
    protected Transform m_transform;

    public NavGraphNode(Transform transform)
    {
        m_transform = transform;
    }

    public Vector2 GetPos()
    {
        return m_transform.position;
    }
}
