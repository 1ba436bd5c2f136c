/*
 * Singleton that draws outlines by rendering outline objects once through a dedicated camera while
 * a mesh on the FX sorting layer is active. Each Show method returns early while
 * ClearScreen.inClear is set. Otherwise it activates the camera and mesh, enables the outline
 * objects, calls Camera.Render, then disables them and the camera, so only the mesh stays active.
 * Hide and HideRagdollOutline turn the mesh off. The mesh's sorting order is 300 normally and 140
 * when the target lies in hand-mode water.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;

public class Outline : MonoBehaviour {
    static Outline m_instance = null;
    [SerializeField] GameObject m_mesh;
    [SerializeField] Camera m_camera;
    [SerializeField] MeshRenderer m_renderer;
    /// <summary>
    /// Original layers saved by ChangeLayer, in the same index order as m_selectedObj.
    /// </summary>
    List<int> m_cashedLayer;
    List<GameObject> m_selectedObj;
    bool m_isShowed;
    /// <summary>
    /// Layer names whose objects CashChild skips; the constructor sets it to "spickesMask" alone.
    /// </summary>
    List<string> m_ignoreList;
    BaseWeapon m_currentWeapon;
    ClearScreen m_clearCam;

    /// <summary>
    /// Building the lists in the constructor means they exist before Start runs, even on an
    /// instance that Start then destroys.
    /// </summary>
    public Outline() {
        m_cashedLayer = new List<int>();
        m_selectedObj = new List<GameObject>();
        List<string> list = new List<string>();
        list.Add("spickesMask");
        m_ignoreList = list;
    }
    
    void Start() {
        // A later instance destroys its whole GameObject, and the first one keeps the role.
        if (m_instance != null) {
            Destroy(gameObject);
            return;
        }
        // Requires a GameObject named "ClearScreen" with a ClearScreen component, whose inClear
        // flag gates every Show method.
        m_clearCam = GameObject.Find("ClearScreen").GetComponent<ClearScreen>();
        m_instance = this;
        m_mesh.SetActive(false);
        // The camera stays disabled so that it draws only when a Show method calls Render.
        m_camera.enabled = false;
        m_camera.gameObject.SetActive(false);
        m_mesh.GetComponent<MeshRenderer>().sortingLayerName = "FX";
        m_mesh.GetComponent<MeshRenderer>().sortingOrder = 300;
    }

    void Update() {
        
    }

    public void ShowHandModeObj(GameObject obj, bool needHideOutlineObj = true) {
        if (m_clearCam.inClear) {
            return;
        }
        var weapon = obj.GetComponent<HM_BaseWeapon>();
        // A weapon without an outline object is skipped, and any outline already shown stays as it
        // is.
        if (weapon.GetOutlineObject() != null) {
            // Sorting order goes back to 300 before the water check below can lower it.
            ResetLayer();
            weapon.ConfigOutline();
            m_isShowed = true;
            m_selectedObj.Clear();
            m_cashedLayer.Clear();
            m_camera.gameObject.SetActive(true);
            m_mesh.SetActive(true);
            weapon.GetOutlineObject().SetActive(true);
            m_camera.Render();
            // With needHideOutlineObj false, the weapon's outline object stays active after the
            // render.
            if (needHideOutlineObj) {
                weapon.GetOutlineObject().SetActive(false);
            }
            m_camera.gameObject.SetActive(false);
            weapon.ResetOutline();

            if (Game.instance.IsObjInHMWater(obj)) {
                ChangeLayerForWater();
            }
        }
    }

    public void ShowRagdollPart(int type) {
        if (m_clearCam.inClear) {
            return;
        }
        var ragdoll = Game.instance.GetRagdoll();
        if (ragdoll == null) {
            return;
        }

        var outline = ragdoll.GetOulineObject(type);

        m_isShowed = true;
        m_selectedObj.Clear();
        m_cashedLayer.Clear();
        m_camera.gameObject.SetActive(true);
        m_mesh.SetActive(true);

        outline.SetActive(true);
        m_camera.Render();
        outline.SetActive(false);
        m_camera.gameObject.SetActive(false);

        // The water test uses the ragdoll part of the given type, not its outline object.
        if (Game.instance.IsObjInHMWater(ragdoll.GetPartByType(type).gameObject)) {
            ChangeLayerForWater();
        }
    }

    public void Show(GameObject obj, bool needHideOutlineObj = true) {

    }

    public void ShowRagdollOutline() {
        if (m_clearCam.inClear) {
            return;
        }
        var ragdoll = Game.instance.GetRagdoll();
        if (ragdoll == null) {
            return;
        }

        var outlines = ragdoll.GetOulineObjects();

        m_isShowed = true;
        m_selectedObj.Clear();
        m_cashedLayer.Clear();
        m_camera.gameObject.SetActive(true);
        m_mesh.SetActive(true);

        outlines.ForEach(x => x.SetActive(true));
        // Every outline object needs an OutlineSkinSwitcher; CheckSkin runs after activation and
        // before the render.
        outlines.ForEach(x => x.GetComponent<OutlineSkinSwitcher>().CheckSkin());
        m_camera.Render();
        outlines.ForEach(x => x.SetActive(false));
        m_camera.gameObject.SetActive(false);
    }

    public void HideRagdollOutline() {
        // Shares m_isShowed with Hide, so either method clears the shown state for both kinds of
        // outline.
        if (!m_isShowed) {
            return;
        }
        m_isShowed = false;
        m_mesh.SetActive(false);
        var outlines = Game.instance.GetRagdoll().GetOulineObjects();
        outlines.ForEach(x => x.SetActive(false));
    }

    public void Hide() {
        if (!m_isShowed) {
            return;
        }
        m_isShowed = false;
        m_mesh.SetActive(false);
        m_cashedLayer.Clear();
        m_selectedObj.Clear();

        // Deactivates the current weapon's outline object if it is still active, then drops the
        // reference.
        if (m_currentWeapon != null) {
            if (m_currentWeapon.GetOutlineObject().activeSelf) {
                m_currentWeapon.GetOutlineObject().SetActive(false);
            }
            m_currentWeapon = null;
        }
    }
    
    /// <summary>
    /// Order 140 lets the outline mesh sort below objects drawn in hand-mode water; ResetLayer
    /// restores 300.
    /// </summary>
    public void ChangeLayerForWater() {
        m_mesh.GetComponent<MeshRenderer>().sortingOrder = 140;
    }

    public void ResetLayer() {
        m_mesh.GetComponent<MeshRenderer>().sortingOrder = 300;
    }

    /// <summary>
    /// Walks the hierarchy depth first, adding children before their parent, and skips objects
    /// whose layer name is in m_ignoreList.
    /// </summary>
    void CashChild(GameObject obj) {
        int childCount = obj.transform.childCount;
        for (int i = 0; i < childCount; i++) {
            CashChild(obj.transform.GetChild(i).gameObject);
        }

        if (!m_ignoreList.Contains(LayerMask.LayerToName(obj.layer))) {
            m_selectedObj.Add(obj);
        }
    }

    /// <summary>
    /// A positive layer saves each object's layer into m_cashedLayer and assigns the new one. Zero
    /// or a negative value restores the layers from m_cashedLayer by index, so that call must
    /// follow a positive call over the same m_selectedObj. Example: objects on layers 8 and 9 moved
    /// to 12 cache [8, 9], and a later ChangeLayer(0) puts them back on 8 and 9.
    /// </summary>
    void ChangeLayer(int layer) {
        for (int i = 0; i < m_selectedObj.Count; i++) {
            if (layer > 0) {
                m_cashedLayer.Add(m_selectedObj[i].layer);
                m_selectedObj[i].layer = layer;
            }else {
                    m_selectedObj[i].layer = m_cashedLayer[i];
            }
        }
    }

    /// <summary>
    /// True after any Show method that reaches its render, until Hide or HideRagdollOutline runs.
    /// </summary>
    public bool isShowing {
        get {
            return m_isShowed;
        }
    }

    public static Outline instance {
        get { return m_instance; }
    }
}
