/*
 * Handles gamepad input on an options screen with three tab pages: the bumpers step between pages,
 * B closes the screen, and two bumper icons are moved to flank the active tab header. Start and
 * OnEnable look up the objects and raise m_needUpdate. UpdateChangeCategory and a language change
 * also raise it. LateUpdate then waits 0.03 s before ReplaceIcons repositions the icons. Closing
 * goes through the Canvas's MainMenuGUI when it has one, otherwise through its PauseMenu.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ControllerOptionControllerInput:MonoBehaviour
{
    /// <summary>
    /// Seconds accumulated in Update; B is ignored until this passes m_exitOffset. Nothing here
    /// resets it, so the 0.5 s delay applies once per component lifetime.
    /// </summary>
    private float m_exitCurrentOffset=0f;
    private float m_exitOffset=0.5f;
    /// <summary>
    /// Page objects under "lines"; the matching tab under "history" is named by the index as text,
    /// so position i pairs "lines/&lt;name&gt;" with "history/&lt;i&gt;".
    /// </summary>
    private string[] m_categoryNames = new string[] { "building","test","menu"};
    private int m_currentCategoriesIndex = 0;
    private bool m_isButtonPressed=false;

    private MainMenuGUI m_mainMenuGUI = null;
    private PauseMenu m_pauseMenuGUI = null;

    private GameObject m_lb=null;
    private GameObject m_rb=null;

    /// <summary>
    /// Countdown that LateUpdate runs while m_needUpdate is set; it is restored to 0.03 when it
    /// reaches zero.
    /// </summary>
    private float m_offset = 0.03f;
    private bool m_needUpdate= false;

    void Start()
    {
        m_mainMenuGUI = GameObject.Find("Canvas").GetComponent<MainMenuGUI>();
        m_pauseMenuGUI = GameObject.Find("Canvas").GetComponent<PauseMenu>();
        m_lb = transform.Find("history").Find("lb").gameObject;
        m_rb = transform.Find("history").Find("rb").gameObject;
        m_needUpdate = true;
        Localization.Instance.OnChangeLang += CHangeLang;
    }

    private void CHangeLang()
    {
        m_needUpdate = true;
    }

    private void Update()
    {
        UpdateExit();
        UpdateChangeCategory();
    }

    private void LateUpdate()
    {
        if (m_needUpdate)
        {
            m_offset -= Time.deltaTime;
            if (m_offset <= 0)
            {
                m_offset = 0.03f;
                m_needUpdate = false;
                ReplaceIcons();
            }
        }
    }

    /// <summary>
    /// OnEnable runs before Start on the first enable, so the bumper icons may need looking up
    /// here.
    /// </summary>
    void OnEnable()
    {
        EventSystem.current.SetSelectedGameObject(null);
        if (m_lb == null)
        {
            m_lb = transform.Find("history").Find("lb").gameObject;
            m_rb = transform.Find("history").Find("rb").gameObject;
        }
        m_needUpdate = true;
    }

    private void UpdateExit()
    {
        m_exitCurrentOffset += Time.deltaTime;
        if (m_exitCurrentOffset <= m_exitOffset)
        {
            return;
        }
        if(Controller.GetButton(Controller.BUTTON_B))
        {
            if (m_mainMenuGUI != null)
            {
                m_mainMenuGUI.SetOptionsCloseOffset();
                m_mainMenuGUI.HideController();
            }
            else if(m_pauseMenuGUI != null)
            {
                m_pauseMenuGUI.SetOptionsCloseOffset();
                m_pauseMenuGUI.HideController();
            }
        }
    }

    public void UpdateChangeCategory()
    {
        bool leftButton=Controller.GetButton(Controller.BUMPER_LEFT);
        bool rightButton=Controller.GetButton(Controller.BUMPER_RIGHT);
        if (!leftButton && !rightButton)
        {
            m_isButtonPressed = false;
            return;
        }
        // The latch stays set until both bumpers are released, so one press moves at most one
        // page, even when the move is rejected below.
        if (m_isButtonPressed)
        {
            return;
        }
        m_isButtonPressed = true;
        int index = -1;
        // When both bumpers are down the right one wins, because its assignment comes last.
        if (leftButton)
        {
            index = m_currentCategoriesIndex - 1;
        }
        if (rightButton)
        {
            index = m_currentCategoriesIndex + 1;
        }
        // Steps past either end change nothing: from page 0, LB gives -1 and returns; from page 2,
        // RB gives 3 and returns.
        if (index < 0)
        {
            index = 0;
            return;
        }
        if (index >= m_categoryNames.Length)
        {
            index = m_categoryNames.Length - 1;
            return;
        }
        // Every page and tab is hidden first, so only the chosen pair stays active.
        for (int i = 0; i < m_categoryNames.Length; ++i)
        {
            transform.Find("lines").Find(m_categoryNames[i]).gameObject.SetActive(false);
            transform.Find("history").Find(i.ToString()).gameObject.SetActive(false);
        }
        transform.Find("lines").Find(m_categoryNames[index]).gameObject.SetActive(true);
        transform.Find("history").Find(index.ToString()).gameObject.SetActive(true);
        m_currentCategoriesIndex = index;
        
        m_needUpdate = true;
    }

    /// <summary>
    /// Places LB and RB at the local position of the active tab's first child, shifted left and
    /// right by a quarter of its width plus 50. For a width of 200 the shift is 100, so LB sits at
    /// x-100 and RB at x+100.
    /// </summary>
    private void ReplaceIcons()
    {
        var obj=transform.Find("history").Find(m_currentCategoriesIndex.ToString()).GetChild(0).gameObject;
        RectTransform rectTrans = obj.GetComponent<RectTransform>();
        print(obj.name);
        Vector3 pos=obj.transform.localPosition;
        pos.x -=(rectTrans.sizeDelta.x/4f+50f);
        m_lb.transform.localPosition = pos;
        pos = obj.transform.localPosition;
        pos.x +=(rectTrans.sizeDelta.x/4f+50f);
        m_rb.transform.localPosition = pos;
    }
}
