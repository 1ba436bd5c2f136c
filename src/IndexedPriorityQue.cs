/*
 * Min-priority queue of node ids kept as a list sorted by ascending cost; GetSearchDijkstraPath in
 * SparseGraph uses it as its open set, deleting an id before re-adding it at a lower cost.
 */
using System.Collections.Generic;
using UnityEngine;


public class PriorityQueElement
{
    public int id;
    public float cost;

    public PriorityQueElement(int _id, float _cost)
    {
        id = _id;
        cost = _cost;
    }   
}

public class IndexedPriorityQue
{
    private const int max_size = 50;
    private int m_currMaxSize;

    public List<PriorityQueElement> m_que = new List<PriorityQueElement>();

    /// <summary>
    /// Rebuilds the list, inserting before the first strictly greater cost, so equal costs stay
    /// first in, first out. Example: [1, 3] plus 2 gives [1, 2, 3].
    /// </summary>
    public void Add(int id, float cost)
    {
        List<PriorityQueElement> newList = new List<PriorityQueElement>();

        bool added = false;
        for (int i = 0; i < m_que.Count; ++i)
        {
            if (cost < m_que[i].cost && added == false)
            {
                newList.Add(new PriorityQueElement(id, cost));
                newList.Add(m_que[i]);
                added = true;
            }
            else
            {
                newList.Add(m_que[i]);
            }
        }

        if (added == false)
        {
            newList.Add(new PriorityQueElement(id, cost));
        }

        m_currMaxSize = newList.Count;
        m_que = newList;
    }

    public void PrintMaxSize()
    {
        
    }

    public void Delete(int id)
    {
        for (int i = 0; i < m_que.Count; ++i)
        {
            if (m_que[i].id == id)
            {
                m_que.RemoveAt(i);
                return;
            }
        }
    }

    public int Pop()
    {
        // Returns 0 on an empty queue, which looks like id 0, so check Empty first.
        int id = 0;

        if (m_que.Count > 0)
        {
            id = m_que[0].id;
            m_que.RemoveAt(0);
        }

        return id;
    }

    public bool Empty()
    {
        return m_que.Count == 0;
    }

}
