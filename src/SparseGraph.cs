/*
 * Holds a navigation graph as node slots indexed by id, with one outgoing-edge list per slot, and
 * plans routes that walk every node reachable from the node nearest a start position.
 * SparseGraph.AddNode grows m_nodes and m_listOfEdgeList together, so one id indexes both, and
 * removals null slots instead of shifting them. BuildRoad runs a depth-first walk and bridges dead
 * ends with GetSearchDijkstraPath, which returns only the nodes strictly between its endpoints.
 * BuildRoad2 runs a best-first search over partial paths. These paths are held as MyNodeList
 * objects in a MyPriorityNodeList and ranked by their efficiency score, until one returns to the
 * start having covered every reachable node. Both routes are reported through Debug.Log.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A path as an ordered list of node ids that may repeat, with a cached score used to rank it in
/// MyPriorityNodeList.
/// </summary>
public class MyNodeList
{
    private List<int> m_nodes = new List<int>();

    /// <summary>
    /// Starts at float.MaxValue and keeps it until UpdateEfficiency first runs, so a list that is
    /// never scored sorts ahead of every scored list.
    /// </summary>
    private float m_efficiency = float.MaxValue;

    /// <summary>
    /// Pass false when appending several nodes in a row and score once at the end, as CopyAdd does.
    /// </summary>
    public void Add(int node, bool updateEfficiency = true)
    {
        m_nodes.Add(node);
        if (updateEfficiency)
        {
            UpdateEfficiency();
        }
    }

    /// <summary>
    /// Scores the path as distinct count squared over length, favouring paths that cover more nodes
    /// with fewer repeats. For [0,1,0,2] there are 3 distinct ids over a length of 4, giving 3/4*3
    /// = 2.25; for [0,1,2] it gives 3/3*3 = 3. An empty list gives 0/0, which is NaN.
    /// </summary>
    public void UpdateEfficiency()
    {
        List<int> uniqNodes = new List<int>();

        foreach (int n in m_nodes)
        {
            if (!uniqNodes.Contains(n))
            {
                uniqNodes.Add(n);
            }
        }

        m_efficiency = (float)uniqNodes.Count / (float)m_nodes.Count * uniqNodes.Count;
    }

    /// <summary>
    /// True when the number of distinct ids equals count exactly; BuildRoad2 passes the
    /// reachable-node count, so equality means every reachable node is on the path.
    /// </summary>
    public bool UniqNodesCheck(int count)
    {
        List<int> uniqNodes = new List<int>();
        foreach (int n in m_nodes)
        {
            if (!uniqNodes.Contains(n))
            {
                uniqNodes.Add(n);
            }
        }
        if (uniqNodes.Count == count)
        {
            return true;
        }
        return false;
    }

    public float effeciency
    {
        get {return m_efficiency;}
    }

    /// <summary>
    /// Returns a new list holding this path plus node and leaves this one untouched; the copied
    /// nodes skip scoring, and only the final Add computes the score.
    /// </summary>
    public MyNodeList CopyAdd(int node)
    {
        MyNodeList newList = new MyNodeList();

        foreach (int n in m_nodes)
        {
            newList.Add(n, false);
        }
        newList.Add(node);
        return newList;
    }

    /// <summary>
    /// Throws on an empty list; BuildRoad2 only reads it from lists that begin with the start node.
    /// </summary>
    public int lastNode
    {
        get{return m_nodes[m_nodes.Count - 1];}
    }

    public void Log()
    {
        string log = "path: ";
        for (int i = 0; i < m_nodes.Count; ++i)
        {
            log += string.Empty + m_nodes[i] + "-";
        }
        Debug.Log(log);
    }

    /// <summary>
    /// Returns the live backing list, so changes made through it bypass the cached score.
    /// </summary>
    public List<int> path
    {
        get {return m_nodes;}
    }
}

/// <summary>
/// Keeps lists sorted by efficiency, highest first.
/// </summary>
public class MyPriorityNodeList
{
    private List<MyNodeList> m_que = new List<MyNodeList>();

    /// <summary>
    /// Inserts before the first entry with a strictly lower score, so equal scores keep their
    /// arrival order. With scores [3, 2, 2], a new 2 goes to the end and a new 2.5 goes to index 1.
    /// </summary>
    public void Add(MyNodeList list)
    {
        bool added = false;

        for (int i = 0; i < m_que.Count; ++i)
        {
            MyNodeList l = m_que[i];
            if (list.effeciency > l.effeciency)
            {
                m_que.Insert(i, list);
                added = true;
                break;
            }
        }

        if (!added)
        {
            m_que.Add(list);
        }
    }

    /// <summary>
    /// MyNodeList doesn't override Equals, so this removes by reference.
    /// </summary>
    public void Remove(MyNodeList list)
    {
        m_que.Remove(list);
    }

    public bool empty
    {
        get{return m_que.Count == 0;}
    }

    /// <summary>
    /// Takes the highest-scored list and throws if the queue is empty, so check empty first.
    /// </summary>
    public MyNodeList Pop()
    {
        MyNodeList list = m_que[0];
        m_que.RemoveAt(0);
        return list;
    }

    public void Clear()
    {
        m_que.Clear();
    }
}

/// <summary>
/// Node ids index both m_nodes and m_listOfEdgeList, and a null slot marks a removed node.
/// </summary>
public class SparseGraph
{
    private const int INVALID_NODE_ID = -1;

    private bool m_digraph;

    /// <summary>
    /// Id handed to the next added node; it only grows, so removed ids are never reused.
    /// </summary>
    private int m_nextNode;

    private List<NavGraphNode> m_nodes = new List<NavGraphNode>();

    /// <summary>
    /// Outgoing edges per source node id, kept the same length as m_nodes.
    /// </summary>
    private List<GraphEdgeList> m_listOfEdgeList = new List<GraphEdgeList>();

    public SparseGraph(bool digraph)
    {
        m_digraph = digraph;
        m_nextNode = 0;
    }

    /// <summary>
    /// Overwrites whatever id the node carried with the next free id. If that id lies past the end,
    /// both lists are padded to reach it, keeping them the same length; with 3 slots and id 3,
    /// count is 3-3+1 = 1 new slot each.
    /// </summary>
    public void AddNode(NavGraphNode node)
    {
        node.id = m_nextNode;

        int nodeId = node.id;

        if (nodeId < m_nodes.Count)
        {
            m_nodes[nodeId] = node;
        }
        else
        {
            int count = nodeId - m_nodes.Count + 1;

            for (int i = 0; i < count; ++i)
            {
                m_nodes.Add(null);
                m_listOfEdgeList.Add(new GraphEdgeList());
            }

            m_nodes[nodeId] = node;
        }

        m_nextNode++;
    }

    public NavGraphNode GetNode(int id)
    {
        return m_nodes[id];
    }

    /// <summary>
    /// Returns null when _from has no edge-list slot; otherwise the lookup is left to
    /// GraphEdgeList.GetEdge.
    /// </summary>
    public GraphEdge GetEdge(int _from, int _to)
    {
        if (_from < m_listOfEdgeList.Count)
        {
            return m_listOfEdgeList[_from].GetEdge(_to);
        }

        return null;
    }

    /// <summary>
    /// Stores the edge only under its from node and adds no reverse edge, whatever m_digraph says.
    /// Edges whose ends lie past the node lists are dropped silently.
    /// </summary>
    public void AddEdge(GraphEdge edge)
    {
        int to = edge.to;
        int from = edge.from;
        if (to < m_nodes.Count && from < m_nodes.Count && from < m_listOfEdgeList.Count)
        {
            GraphEdgeList edgeList = m_listOfEdgeList[from];
            edgeList.AddEdge(edge);
        }
    }

    /// <summary>
    /// Clears the node's outgoing edges, then strips edges pointing to it from every list, so the
    /// node ends with no edges in either direction; its node slot stays.
    /// </summary>
    public void RemoveEdges(int from)
    {
        GraphEdgeList edgeList = m_listOfEdgeList[from];

        edgeList.RemoveAll();

        for (int i = 0; i < m_listOfEdgeList.Count; ++i)
        {
            if (m_listOfEdgeList[i] != null)
            {
                m_listOfEdgeList[i].RemoveEdgeToNode(from);
            }
        }
    }

    public int NumNodes()
    {
        return m_nodes.Count;
    }

    public int NumEdges()
    {
        int numEdges = 0;
        for (int i = 0; i < m_listOfEdgeList.Count; ++i)
        {
            numEdges += m_listOfEdgeList[i].NumEdges();
        }
        return numEdges;
    }

    public bool IsDigraph()
    {
        return m_digraph;
    }

    /// <summary>
    /// Counts slots, so a graph whose nodes were all removed with RemoveNodeAndEdges still holds
    /// nulled slots and isn't empty.
    /// </summary>
    public bool IsEmpty()
    {
        if (m_nodes.Count > 0)
        {
            return false;
        }

        return true;
    }

    public bool IsPresent(int id)
    {
        return false;
    }

    /// <summary>
    /// This getter and GetEdges return the live lists, not copies.
    /// </summary>
    public List<NavGraphNode> GetNodes()
    {
        return m_nodes;
    }

    public List<GraphEdgeList> GetEdges()
    {
        return m_listOfEdgeList;
    }

    public void Draw()
    {
        for (int i = 0; i < m_listOfEdgeList.Count; ++i)
        {
            GraphEdgeList edgeList = m_listOfEdgeList[i];
            if (edgeList != null)
            {
                for (int j = 0; j < edgeList.m_edges.Count; ++j)
                {
                    GraphEdge edge = edgeList.m_edges[j];
                    NavGraphNode from = GetNode(edge.from);
                    NavGraphNode to = GetNode(edge.to);
                    Debug.DrawLine(from.GetPos(), to.GetPos(), Color.yellow);
                }
            }
        }

        for (int i = 0; i < m_nodes.Count; ++i)
        {
            if (m_nodes[i] != null)
            {
                HandyFunctions.DrawCircle(m_nodes[i].GetPos(), 0.1f, 20, Color.yellow);
            }
        }
    }

    public void Update()
    {
    }

    /// <summary>
    /// Nulls the slots instead of removing them, so every other id still indexes the right node and
    /// edge list.
    /// </summary>
    public void RemoveNodeAndEdges(int nodeId)
    {
        //remove the node from the list
        m_nodes[nodeId] = null;

        //remove edges from node
        m_listOfEdgeList[nodeId] = null;

        //remove edges to the node
        for (int i = 0; i < m_listOfEdgeList.Count; ++i)
        {
            // The removed node's own slot is now null, so this check skips it.
            if (m_listOfEdgeList[i] != null)
            {
                m_listOfEdgeList[i].RemoveEdgeToNode(nodeId);
            }
        }
    }

    /// <summary>
    /// Starts from the nearest live node, so a point is found even when no edges exist, then lets
    /// any edge point that is strictly closer replace it. pos is widened to a Vector3 with z of 0
    /// for the distance checks. Returns the zero vector when there are no live nodes.
    /// </summary>
    public Vector3 FindClosestPointOnEdge(Vector2 pos)
    {
        Vector3 closestPoint = new Vector3();

        float distToClosestPoint = float.MaxValue;
        bool foundClosest = false;

        for (int i = 0; i < m_nodes.Count; ++i)
        {
            NavGraphNode node = m_nodes[i];
            if (node != null)
            {
                //calculate the dist to this node
                float dist = Vector3.Distance(pos, node.GetPos());

                if (!foundClosest || (dist < distToClosestPoint))
                {
                    foundClosest = true;

                    closestPoint = node.GetPos();

                    distToClosestPoint = dist;
                }
            }
        }

        for (int i = 0; i < m_listOfEdgeList.Count; ++i)
        {
            GraphEdgeList edgeList = m_listOfEdgeList[i];

            if (edgeList != null)
            {
                for (int j = 0; j < m_listOfEdgeList[i].m_edges.Count; ++j)
                {
                    GraphEdge edge = m_listOfEdgeList[i].m_edges[j];

                    NavGraphNode from = m_nodes[edge.from];
                    NavGraphNode to = m_nodes[edge.to];

                    // HandyFunctions.NearestPointOnLine supplies this edge's candidate point.
                    Vector3 newPoint = HandyFunctions.NearestPointOnLine(from.GetPos(), to.GetPos(), pos, true , false);

                    float distNewPoint = Vector3.Distance(pos, newPoint);

                    if (!foundClosest || (distNewPoint < distToClosestPoint))
                    {
                        foundClosest = true;
                        closestPoint = newPoint;
                        distToClosestPoint = distNewPoint;
                    }
                }
            }
        }

        return closestPoint;
    }
    /// <summary>
    /// Builds a route by a depth-first walk from the node nearest startPos, appending each popped
    /// node. When a node has no unvisited neighbours, the next popped node is reached through the
    /// shortest path from the route's end. It always returns true and only logs the route. With
    /// edges 0-1 and 0-2 both ways and a start at 0, the route is 0-2-0-1, and the closing bridge
    /// back to 0 is empty.
    /// </summary>
    public bool BuildRoad(GameObject saw, Vector3 startPos)
    {
        int startNode = -1;
        Vector3 closestPoint = new Vector3();

        float distToClosestNode = float.MaxValue;
        bool foundClosestNode = false;

        // visitedNodes marks a node when it is pushed, not when it is popped, so each node enters
        // the stack once.
        bool[] visitedNodes = new bool[m_nodes.Count];
        int[] sourceList = new int[m_nodes.Count];

        // Picks the nearest live node as the start while resetting the per-node arrays.
        for (int i = 0; i < m_nodes.Count; ++i)
        {
            NavGraphNode node = m_nodes[i];
            if (node != null)
            {
                //calculate the dist to this node
                float dist = Vector3.Distance(startPos, node.GetPos());

                if (!foundClosestNode || (dist < distToClosestNode))
                {
                    foundClosestNode = true;

                    closestPoint = node.GetPos();
                    startNode = node.id;

                    distToClosestNode = dist;
                }
            }

            visitedNodes[i] = false;
            sourceList[i] = INVALID_NODE_ID;
        }

        List<GraphEdge> que = new List<GraphEdge>();

        // A self-edge on the start node seeds the walk, so the start itself is the first node
        // appended.
        GraphEdge firstEdge = new GraphEdge(startNode, startNode, 1);
        que.Add(firstEdge);

        visitedNodes[startNode] = true;
        int visitedNodesCount = 0;

        List<int> path = new List<int>();
        
        bool searchPath = false;

        string str = "saw route: ";

        while (que.Count > 0)
        {
            // Taking from the front while new edges are inserted at the front makes que a stack,
            // so the last edge in a node's list is explored first.
            GraphEdge edge = que[0];
            que.RemoveAt(0);

            sourceList[edge.to] = edge.from;


            // The previous node was a dead end, so the path's last node and this node may not be
            // adjacent; the nodes strictly between them are spliced in first.
            if (searchPath)
            {
                int s = path[path.Count - 1];
                int t = edge.to;

                List<int> subPath = GetSearchDijkstraPath(s, t);

                foreach (int a in subPath)
                {
                    str += "-" + a;
                }
    
                path.AddRange(subPath);
                searchPath = false;
            }

            path.Add(edge.to);

            str += "-" + edge.to;
            GraphEdgeList edgeList = m_listOfEdgeList[edge.to];
            bool allVisited = true;
            for (int i = 0; i < edgeList.m_edges.Count; ++i)
            {
                GraphEdge newEdge = edgeList.m_edges[i];
                if (!visitedNodes[newEdge.to])
                {
                    que.Insert(0, newEdge);
                    visitedNodes[newEdge.to] = true;
                    ++visitedNodesCount;
                    allVisited = false;
                }
            }

            // A node with no outgoing edges also counts as a dead end here.
            if (allVisited)
            {
                searchPath = true;
            }
        }

        // Bridges from the route's last node toward the start; the start itself isn't appended
        // because GetSearchDijkstraPath leaves out its target.
        int s1 = path[path.Count - 1];
        int t1 = startNode;

        List<int> searchPath1 = GetSearchDijkstraPath(s1, t1);

        foreach (int a in searchPath1)
        {
            str += "-" + a;
        }

        path.AddRange(searchPath1);

        Debug.Log(str);
        return true;
    }

    /// <summary>
    /// Finds the nodes strictly between source and target, ordering the frontier by cost so far
    /// plus straight-line distance to target. Returns an empty list when target is unreachable,
    /// when source equals target, or when the path found is a single edge. If the search reaches 1
    /// from 2 through 0, the result is [0].
    /// </summary>
    List<int> GetSearchDijkstraPath(int source, int target)
    {
        IndexedPriorityQue que = new IndexedPriorityQue();

        List<GraphEdge> shortestPathTree = new List<GraphEdge>();
        List<GraphEdge> searchFrontier = new List<GraphEdge>();
        
        List<float> gCosts = new List<float>();
        List<float> fCosts = new List<float>();

        float totalHeuristicCost = 0;

        bool found = false;

        // searchFrontier holds the best edge found so far into each node; shortestPathTree copies
        // that edge once the node is popped, which fixes it.
        for (int i = 0; i < m_nodes.Count; ++i)
        {
            searchFrontier.Add(null);
            shortestPathTree.Add(null);
            gCosts.Add(0);
            fCosts.Add(0);
        }

        que.Add(source, 0);

        while (!que.Empty())
        {
            int node = que.Pop();

            // The source has no incoming edge, so its tree entry stays null; that is how source
            // equal to target comes out as not found.
            shortestPathTree[node] = searchFrontier[node];

            if (node == target)
            {
                found = true;
                if (shortestPathTree[target] == null)
                {
                    found = false;
                }
                break;
            }
            
            GraphEdgeList edgeList = m_listOfEdgeList[node];

            if (edgeList != null)
            {
                List<GraphEdge> adges = edgeList.GetEdges();

                for (int i = 0; i < adges.Count; ++i)
                {
                    int to = adges[i].to;
                    // Edges back into the source are skipped, so the source is never requeued and
                    // its null tree entry stays.
                    if (to != source)//ignore source
                    {
                        float newG = gCosts[node] + (adges[i].GetCost());

                        totalHeuristicCost = Vector2.Distance(m_nodes[to].GetPos(), m_nodes[target].GetPos());

                        if (searchFrontier[to] == null)
                        {
                            gCosts[to] = newG;
                            fCosts[to] = totalHeuristicCost;

                            que.Add(to, newG + totalHeuristicCost);
                            searchFrontier[to] = adges[i];
                        }
                        else if ((newG < gCosts[to]) && (shortestPathTree[to] == null))
                        {
                            // A cheaper way into a node not yet popped replaces its queue entry
                            // and its frontier edge.
                            gCosts[to] = newG;
                            fCosts[to] = totalHeuristicCost;

                            que.Delete(to);
                            que.Add(to, newG + totalHeuristicCost);

                            searchFrontier[to] = adges[i];
                        }
                    }
                }
            }
        }

        if (!found)
        {
            return new List<int>();
        }

        // Walks the from links back from target, recording each node until the source is reached,
        // then reverses the list; neither end is included.
        int currNodeId = shortestPathTree[target].from;

        List<int> path = new List<int>();

        while (currNodeId != source)
        {
            path.Add(currNodeId);
            currNodeId = shortestPathTree[currNodeId].from;
        }
        path.Reverse();

        return path;
    }

    /// <summary>
    /// Counts the nodes reachable from startNode along outgoing edges, itself included, using the
    /// same stack walk as BuildRoad; node 0 with edges to 1 and 2 gives 3.
    /// </summary>
    int NumNodesConnectedToNode(int startNode)
    {
        bool[] visitedNodes = new bool[m_nodes.Count];

        for (int i = 0; i < m_nodes.Count; ++i)
        {
            visitedNodes[i] = false;
        }

        List<GraphEdge> que = new List<GraphEdge>();

        GraphEdge firstEdge = new GraphEdge(startNode, startNode, 1);
        que.Add(firstEdge);

        visitedNodes[startNode] = true;

        int result = 1;

        while (que.Count > 0)
        {
            GraphEdge edge = que[0];
            que.RemoveAt(0);
            GraphEdgeList edgeList = m_listOfEdgeList[edge.to];
            for (int i = 0; i < edgeList.m_edges.Count; ++i)
            {
                GraphEdge newEdge = edgeList.m_edges[i];
                if (!visitedNodes[newEdge.to])
                {
                    que.Insert(0, newEdge);
                    visitedNodes[newEdge.to] = true;
                    ++result;
                }
            }
        }

        return result;
    }
     
    /// <summary>
    /// Searches for a closed route from the node nearest startPos that covers every reachable node,
    /// extending the highest-scored partial path first. It logs the first route found, and nothing
    /// when none exists.
    /// </summary>
    public void BuildRoad2(GameObject saw, Vector3 startPos)
    {
        int startNode = -1;
        Vector3 closestPoint = new Vector3();

        float distToClosestNode = float.MaxValue;
        bool foundClosestNode = false;

        for (int i = 0; i < m_nodes.Count; ++i)
        {
            NavGraphNode node = m_nodes[i];
            if (node != null)
            {
                //calculate the dist to this node
                float dist = Vector3.Distance(startPos, node.GetPos());

                if (!foundClosestNode || (dist < distToClosestNode))
                {
                    foundClosestNode = true;

                    closestPoint = node.GetPos();
                    startNode = node.id;

                    distToClosestNode = dist;
                }
            }
        }

        // Paths only follow edges out of the start, so their distinct nodes are always reachable
        // ones, and matching this count means full coverage.
        int nodesToExplore = NumNodesConnectedToNode(startNode);

        //create first list containing only the start index
        MyNodeList list1 = new MyNodeList();
        // A one-node path scores 1/1*1 = 1.
        list1.Add(startNode);

        MyPriorityNodeList que = new MyPriorityNodeList();

        //add it to the que
        que.Add(list1);

        MyNodeList bestList = null;

        //a path that ends where another did, having visited the same nodes, leads nowhere new
        HashSet<string> reached = new HashSet<string>();
        
        while (!que.empty)
        {
            //get the list from the que
            MyNodeList listWithHighestEff = que.Pop();

            // Extends the best path from its last node.
            GraphEdgeList edgeList = m_listOfEdgeList[listWithHighestEff.lastNode];

            if (edgeList != null)
            {
                List<GraphEdge> edges = edgeList.GetEdges();

                //add edges to que
                for (int i = 0; i < edges.Count; ++i)
                {
                    int nodeId = edges[i].to;

                    MyNodeList newList = listWithHighestEff.CopyAdd(nodeId);

                    // Checked before the dedupe below, so a closing step counts even if an equal
                    // key was already seen. Clear empties the queue so the while loop ends, and
                    // break stops the remaining edges from refilling it.
                    if (nodeId == startNode && newList.UniqNodesCheck(nodesToExplore))
                    {
                        bestList = newList;
                        que.Clear();

                        break;
                    }

                    // The key is the last node plus the sorted distinct nodes, so [0,1,2,0] and
                    // [0,2,1,0] both give 0:0,1,2; only the first path with a given key is queued.
                    if (reached.Add(nodeId + ":" + string.Join(",", newList.path.Distinct().OrderBy(n => n))))
                    {
                        que.Add(newList);
                    }
                }
            }
        }

        if (bestList != null)
        {
            bestList.Log();
        }
    }
    
}
