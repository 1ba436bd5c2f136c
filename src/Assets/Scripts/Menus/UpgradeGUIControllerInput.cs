/*
 * Gamepad control for the upgrades screen while the UPGRADE menu is current. Button 1 closes it
 * through GUIManager once 0.5 s have passed since Show. The bumpers step between category tabs:
 * each step calls the UpgradesGUI Show method picked by the tab button's name, then Activate on
 * the matching category page. m_categoriesButtonList and m_categoriesList are parallel lists that
 * share m_currentCategoriesIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeGUIControllerInput : MonoBehaviour {

    private MenuType m_type = MenuType.UPGRADE;

    private float m_exitOffset = 0.5f;
    private float m_exitCurrentOffset;

    private bool m_canChangeCategory = true;

    private int m_currentCategoriesIndex;
    [SerializeField] private List<GameObject> m_categoriesButtonList = new List<GameObject>();
    [SerializeField] private List<GameObject> m_categoriesList = new List<GameObject>();

    private UpgradesGUI m_upgradeGUI;

    private bool m_inCategory;

    private GameObject m_exitButtonMouse;

    /// <summary>
    /// Guard that lets Start's setup, including the event subscription, run only once even if Start
    /// is called again.
    /// </summary>
    private bool m_started;

    void Start()
    {
        if (m_started) return;
        m_started = true;
        m_upgradeGUI = GetComponent<UpgradesGUI>();
        MyInputManager.instance.OnChangeInput += UpdateInput;
        m_exitButtonMouse = transform.Find("b_close").gameObject;
    }

    private void UpdateInput(InputType _type)
    {
        if (_type == InputType.GAMEPAD)
        {
            // The open tab is taken to be the one whose button is not interactable. If several
            // match, the last one wins. If none match, the index stays unchanged.
            for (int i = 0; i < m_categoriesButtonList.Count; i++)
            {
                if (m_categoriesButtonList[i].GetComponent<Button>().interactable == false)
                {
                    m_currentCategoriesIndex = i;
                }
            }
        }
        SetExitButton();
    }

    void OnDestroy()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
    }

    /// <summary>
    /// Resets the exit timer, so button 1 is ignored for 0.5 s after each Show. m_categoriesList
    /// must contain m_currentCategoriesIndex.
    /// </summary>
    public void Show()
    {
        m_exitCurrentOffset = 0;
        m_categoriesList[m_currentCategoriesIndex].GetComponent<UpdateCategoriesControllerInput>().Activate();
        SetExitButton();
    }

    // Update is called once per frame
    void Update () {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;
        if (MyInputManager.instance.currentMenu != m_type) return;
        UpdateExit();
        UpdateChangeCategries();
    }

    private void UpdateExit()
    {
        m_exitCurrentOffset += Time.deltaTime;
        // Strict comparison: the press counts only after more than 0.5 s.
        if (m_exitCurrentOffset <= m_exitOffset) return;
        if (Controller.GetButton(1))
        {
            GUIManager.instance.HideUpgradesGUI();
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    private void UpdateChangeCategries()
    {
        bool leftBumper = Controller.GetButton(4);
        bool rightBumper = Controller.GetButton(5);
        float delta = Controller.GetAxis("D-PadY");

        // Latch: one category step per bumper press. If both bumpers are held, the right one wins,
        // because it is assigned second.
        if (!leftBumper && !rightBumper)
        {
            m_canChangeCategory = true;
            return;
        }
        if (!m_canChangeCategory) return;

        m_canChangeCategory = false;

        int nextIndex = -1;
        if (leftBumper)
        {
            nextIndex = m_currentCategoriesIndex - 1;
        }
        if (rightBumper)
        {
            nextIndex = m_currentCategoriesIndex + 1;
        }

        // Steps past either end do nothing. For example, at index 0 the left bumper gives -1 and
        // the method returns.
        if (nextIndex < 0)
        {
            nextIndex = 0;
            return;
        }
        else
        {
            if (nextIndex >= m_categoriesButtonList.Count)
            {
                nextIndex = m_categoriesButtonList.Count - 1;
                return;
            }
        }
        
        // Dispatch by tab button name. A name outside these cases still activates the page and
        // moves the index.
        switch (m_categoriesButtonList[nextIndex].name)
        {
            case "b_explosives":
                m_upgradeGUI.ShowExplosives();
                break;
            case "b_fireguns":
                m_upgradeGUI.ShowFireguns();
                break;
            case "b_melee":
                m_upgradeGUI.ShowMelee();
                break;
            case "b_other":
                m_upgradeGUI.ShowOther();
                break;
        }

        m_categoriesList[nextIndex].GetComponent<UpdateCategoriesControllerInput>().Activate();

        m_currentCategoriesIndex = nextIndex;
    }

    private void SetExitButton()
    {
    }

    private void GoToCategory()
    {

    }
}
