/*
 * Placeable marker for one node of a saw path, registered with SawTilesManager for its lifetime.
 * It holds a sorted list of path ids shown as text and uses the first id it receives as its own.
 * It asks the manager to continue the path whenever it moves, and it deletes itself on placement
 * when the manager rejects the segment.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Saw path node placer.
/// </summary>
public class SawPathNodePlacer : BaseWeapon
{
    public int id
    {
        get
        {
            return m_myId;
        }
    }

    private TextMesh    m_text;

    private bool        m_inited;

    private NavGraphNode m_node;
    private GameObject  m_fakeImg;

    private List<int>   m_ids   = new List<int>();
    private int         m_myId  = -1;

    private Vector3     m_oldPos = new Vector3();

    protected override void Start()
    {
        Init();
    }

    private void Init()
    {
        if(!m_inited)
        {
            // Needs at least one id already present. AddId adds one before calling Init, and
            // sorting makes this the smallest id at that moment.
            m_myId = m_ids[0];
            m_inited = true;
            base.Start();
            m_text = transform.Find("number").GetComponent<TextMesh>();
            m_text.GetComponent<MeshRenderer>().sortingLayerName = "UI";
            m_fakeImg = transform.Find("fake_img").gameObject;
            SawTilesManager.instance.AddPathNode(this);
            if (!GameSave.IN_LOAD_GAME)
            {
                GUIManager.instance.ShowTilesGrid();
            }
        }
    }

    protected override void Update()
    {
        base.Update();       
        // Comparing with the last position makes the path update only on frames where the node
        // moved.
        if(m_oldPos != transform.position)
        {
            SawTilesManager.instance.ContinuePath(m_gridElement.CanBePlaced());
            m_oldPos = transform.position;
        }
    }

    public void AddId(int id)
    {      
        // Duplicate ids are ignored, and the list stays sorted for display.
        if(!m_ids.Contains(id))
        {
            m_ids.Add(id);
            m_ids.Sort();
        }
        Init();
        UpdateIdText();
    }

    public void RemoveId(int id)
    {
        m_ids.Remove(id);
        UpdateIdText();
    }

    public void ClearIds()
    {
        // Keeps only this node's own id, and an empty list stays empty.
        if(m_ids.Count > 0)
        {
            m_ids.Clear();
            m_ids.Add(m_myId);
        }

        UpdateIdText();
    }

    void UpdateIdText()
    {
        string s = string.Empty;

        for(int i = 0; i < m_ids.Count; i++)
        {
            s += (m_ids[i] + ";");
        }

        // Drops the trailing separator, so ids 2 and 5 read as 2;5.
        if(s.Length > 0)
        {
            s = s.Remove(s.Length -1, 1);
        }

        m_text.text = s;
    }

    void OnDestroy()
    {
        SawTilesManager.instance.RemovePathNode(this);
    }

    #region Placement
    public override void Place()
    {
        // A duplicate node or a failed segment deletes this node through the placement grid and
        // strips its id from every node.
        if(SawTilesManager.instance.CheckNodeOnDuplicate() || !SawTilesManager.instance.BuildSegment(this))
        {
            GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().DeleteObject(gameObject);
            SawTilesManager.instance.RemoveIdFromAllNodes(m_myId);
        }
        else
        {
            GUIManager.instance.ShowGrid();
        }
    }

    public NavGraphNode node
    {
        get
        {
            return m_node;
        }
    }
    #endregion

    public void HideFakeImg()
    {
        m_fakeImg.SetActive(false);
        transform.Find("quad").GetComponent<SpriteRenderer>().enabled = false;
    }


}
