/// <summary>
/// Graph node that carries only an id, readable and writable, also open to subclasses.
/// </summary>
public class GraphNode
{
    protected int m_id;

    public int id
    {
        get { return m_id; }
        set { m_id = value; }
    }
}
