/*
 * Directed weighted edges, and a list holding the outgoing edges of one source node. Because every
 * edge in a GraphEdgeList shares its source, the list identifies an edge by its target alone:
 * AddEdge keeps only the first edge to each target, and GetEdge and RemoveEdgeToNode act on the
 * first match.
 */
using System.Collections.Generic;
using UnityEngine;

public class GraphEdge
{
    protected int m_from;
    protected int m_to;
    protected float m_cost;

    /// <summary>
    /// Cost defaults to 1, so unweighted edges count as one step each in path costs.
    /// </summary>
    public GraphEdge(int _from, int _to, float cost = 1f)
    {
        m_from = _from;
        m_to = _to;
        m_cost = cost;
    }

    public int from
    {
        get { return m_from; }
    }

    public int to
    {
        get{return m_to;}
    }

    public float GetCost()
    {
        return m_cost;
    }
}

public class GraphEdgeList
{
    public List<GraphEdge> m_edges = new List<GraphEdge>();

    public void AddEdge(GraphEdge edge)
    {
        bool isUniqEdge = UniqEdge(edge);

        if (isUniqEdge)
        {
            m_edges.Add(edge);
        }
    }

    /// <summary>
    /// Compares targets only, so an edge to the same target with a different cost still counts as a
    /// duplicate.
    /// </summary>
    public bool UniqEdge(GraphEdge edge)
    {
        bool isUniq = true;

        for (int i = 0; i < m_edges.Count; ++i)
        {
            if (m_edges[i].to == edge.to)
            {
                isUniq = false;
            }
        }

        return isUniq;
    }

    public GraphEdge GetEdge(int to)
    {
        for (int i = 0; i < m_edges.Count; ++i)
        {
            if (m_edges[i].to == to)
            {
                return m_edges[i];
            }
        }
        
        return null;
    }

    public GraphEdge GetFirstEdge()
    {
        if (m_edges.Count > 0)
        {
            return m_edges[0];
        }
        return null;
    }

    public int NumEdges()
    {
        return m_edges.Count;
    }

    public List<GraphEdge> GetEdges()
    {
        return m_edges;
    }

    public void PrintEdges()
    {
        string grapStr = string.Empty;

        for (int i = 0; i < m_edges.Count; ++i)
        {
            if (i > 0)
            {
                grapStr += "|";
            }
            // Produces text such as "0-1|0-2" for edges 0→1 and 0→2.
            grapStr += string.Empty + m_edges[i].from + "-" + m_edges[i].to;
        }

        Debug.Log(grapStr);
    }

    public void RemoveEdgeToNode(int nodeId)
    {
        for (int i = 0; i < m_edges.Count; ++i)
        {
            GraphEdge edge = m_edges[i];
            if (edge.to == nodeId)
            {
                m_edges.RemoveAt(i);
                return;
            } 
        }
    }

    public void RemoveAll()
    {
        m_edges.Clear();
    }

}
