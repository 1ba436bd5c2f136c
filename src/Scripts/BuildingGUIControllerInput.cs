/*
 * Drives gamepad navigation of the building menu's weapon picker: the bumpers step between
 * category buttons, and the right stick steps between weapon buttons inside the shown category.
 * Start caches the BuildingGUI and WeaponInfo, subscribes to input-device and menu changes on
 * MyInputManager, and builds four weapon lists from child objects. Update acts only while the
 * gamepad is the current input and the current menu is INGAME. Each move shows the category
 * through BuildingGUI, selects the weapon in the EventSystem, shows its info and invokes its
 * click. m_currentCategory points at one of the four lists after FillLists, and
 * m_currentWeaponIndex indexes into it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class BuildingGUIControllerInput : MonoBehaviour
{
    private MyInputManager m_inputManager = null;
    private BuildingGUI m_buildingGUI = null;

    /// <summary>
    /// Index into m_categoriesList of the shown category; it is re-derived from the button states
    /// when the gamepad becomes active.
    /// </summary>
    private int m_currentCategoriesIndex = 0;
    private int m_currentWeaponIndex = 0;
    private float m_currentChangeCategoriesOffset = 0.0f;
    private float m_currentChangeWeaponOffset = 0.0f;
    private List<GameObject> m_currentCategory = null;
    private WeaponInfo m_weaponInfo = null;

    [SerializeField] private List<GameObject> m_categoriesList = new List<GameObject>();

    /// <summary>
    /// Edge latches: each is set when a bumper or the stick triggers a move and cleared once it is
    /// released, so holding gives one step rather than one per frame.
    /// </summary>
    private bool m_isBumperPressed = false;
    private bool m_isstickPressed = false;

    /// <summary>
    /// Update reacts only while MyInputManager reports this menu.
    /// </summary>
    private MenuType m_type = MenuType.INGAME;
    private float m_changeCategoriesOffset = 0.15f;

    private List<GameObject> m_listExplosives = new List<GameObject>();
    private List<GameObject> m_listFireguns = new List<GameObject>();
    private List<GameObject> m_listMeleeweapons = new List<GameObject>();
    private List<GameObject> m_listOthers = new List<GameObject>();

    void Start()
    {
        m_inputManager = MyInputManager.instance;
        m_buildingGUI = GetComponent<BuildingGUI>();
        m_weaponInfo = GetComponentInChildren<WeaponInfo>();
        MyInputManager.instance.OnChangeInput += UpdateInput;
        MyInputManager.instance.OnChangeMenu += UpdateMenu;
        FillLists();
    }

    public void PlayMode()
    {
        SetCurrentWeapon();
    }

    public void BuildingMode()
    {
        if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);
    }
    
    /// <summary>
    /// Clearing the selection first makes re-selecting the same button count as a new selection in
    /// the EventSystem. Does nothing until FillLists has run in Start.
    /// </summary>
    public void SetCurrentWeapon()
    {
        if (m_currentCategory != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(m_currentCategory[m_currentWeaponIndex]);
        }
    }

    private void FillLists()
    {
        // When GameMode.GetGameMode() returns 4 the "medieval" weapon set is read, otherwise
        // "lab". Each set needs explosives, fireguns, meleeweapons and other children, and their
        // child order becomes the weapon order.
        string map = GameMode.GetGameMode() == 4 ? "medieval" : "lab";

        Transform currTransform = transform.Find(map + "/explosives");
        int nChilds = currTransform.childCount;
        for (int i = 0; i < nChilds; i++)
            m_listExplosives.Add(currTransform.GetChild(i).gameObject);

        currTransform = transform.Find(map + "/fireguns");
        nChilds = currTransform.childCount;
        for (int i = 0; i < nChilds; i++)
            m_listFireguns.Add(currTransform.GetChild(i).gameObject);

        currTransform = transform.Find(map + "/meleeweapons");
        nChilds = currTransform.childCount;
        for (int i = 0; i < nChilds; i++)
            m_listMeleeweapons.Add(currTransform.GetChild(i).gameObject);

        currTransform = transform.Find(map + "/other");
        nChilds = currTransform.childCount;
        for (int i = 0; i < nChilds; i++)
            m_listOthers.Add(currTransform.GetChild(i).gameObject);

        // Explosives is the starting category.
        m_currentCategory = m_listExplosives;
    }

    private void UpdateInput(InputType _type)
    {
        if (_type == InputType.GAMEPAD)
        {
            // The category whose button is not interactable is treated as the active one. If
            // several are, the last one wins; if none is, the previous index stays.
            for (int i = 0; i < m_categoriesList.Count; i++)
            {
                if (!m_categoriesList[i].GetComponent<Button>().interactable)
                    m_currentCategoriesIndex = i;
            }

            // While the player is choosing a weapon, the selection is left as it is.
            if (MyInputManager.instance.currentMenu != MenuType.SELECTING_WEAPONS)
            {
                m_currentWeaponIndex = 0;
                SelectCategory(m_currentCategoriesIndex);
                SetCurrentWeapon();
            }
        }
        else
        {
            // For mouse or keyboard, the gamepad highlight and the info panel are removed.
            EventSystem.current.SetSelectedGameObject(null);
            m_weaponInfo.Hide();
        }
    }

    private void UpdateMenu(MenuType _menu)
    {
        if (_menu == m_type) return;
    }

    void OnDestroy()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
        MyInputManager.instance.OnChangeMenu -= UpdateMenu;
    }

    void Update()
    {
        if (m_inputManager.currentInput != InputType.GAMEPAD) return;
        if (m_type != m_inputManager.currentMenu) return;

        UpdateCategories();
        UpdateCurrentWeapon();
        UpdateCurrentWeaponPos();
    }

    private void UpdateCategories()
    {
        bool pressLeft = Controller.GetButton(Controller.BUMPER_LEFT);
        bool pressRight = Controller.GetButton(Controller.BUMPER_RIGHT);

        if (!pressLeft && !pressRight)
        {
            m_isBumperPressed = false;
            return;
        }

        // Acts only on the first frame of a press.
        if (m_isBumperPressed) return;

        int nextIndex = -1;
        if (pressLeft)
            nextIndex = m_currentCategoriesIndex - 1;
        // If both bumpers are down, right wins.
        if (pressRight)
            nextIndex = m_currentCategoriesIndex + 1;

        // There is no wrap-around: stepping left from index 0 or right from the last index is
        // ignored, and the latch stays clear. Example: with four categories at index 3, right
        // gives 4, which is rejected.
        if (nextIndex < 0)
        {
            nextIndex = 0;
            return;
        }
        if (nextIndex >= m_categoriesList.Count)
        {
            nextIndex = m_categoriesList.Count - 1;
            return;
        }

        m_currentCategoriesIndex = nextIndex;
        m_currentWeaponIndex = 0;
        m_isBumperPressed = true;

        SelectCategory(nextIndex);
        // The first weapon of the new category is selected and its info shown; it is clicked only
        // if its button is interactable.
        EventSystem.current.SetSelectedGameObject(m_currentCategory[0]);
        m_currentCategory[0].GetComponent<WeaponButton>().ShowInfo();
        if (m_currentCategory[0].GetComponent<Button>().interactable)
            m_currentCategory[0].GetComponent<Button>().onClick.Invoke();
    }

    private void SelectCategory(int _categoryIndex)
    {
        // Categories are matched by the button object's name. A name not listed here leaves the
        // shown category and list unchanged.
        switch (m_categoriesList[_categoryIndex].name)
        {
            case "b_exposives":
                m_buildingGUI.ShowExplosives();
                m_currentCategory = m_listExplosives;
                break;
            case "b_fireguns":
                m_buildingGUI.ShowFireguns();
                m_currentCategory = m_listFireguns;
                break;
            case "b_meleeweapons":
                m_buildingGUI.ShowMelee();
                m_currentCategory = m_listMeleeweapons;
                break;
            case "b_other":
                m_buildingGUI.ShowOther();
                m_currentCategory = m_listOthers;
                break;
        }
    }

    private void UpdateCurrentWeapon()
    {
        float axisX = Controller.GetAxis("RightStickX");

        // The stick counts as released inside (-0.9, 0.9]; beyond 0.9 in either direction it
        // triggers one step.
        if (axisX > -0.9f && axisX <= 0.9f)
        {
            m_isstickPressed = false;
            return;
        }
        if (m_isstickPressed) return;
        m_isstickPressed = true;

        int nextIndex = -1;
        if (axisX > 0.9f)
            nextIndex = GetNextIndex(1);
        if (axisX < -0.9f)
            nextIndex = GetNextIndex(-1);

        // -1 means there is nothing to move to, so the selection and click state stay as they are.
        if (nextIndex < 0) return;

        // Hover is cleared from the old button before the new one is clicked and selected.
        m_currentCategory[m_currentWeaponIndex].GetComponent<Button>().OnPointerExit(null);
        m_currentWeaponIndex = nextIndex;
        m_currentCategory[m_currentWeaponIndex].GetComponent<WeaponButton>().ShowInfo();
        m_currentCategory[m_currentWeaponIndex].GetComponent<Button>().onClick.Invoke();
        EventSystem.current.SetSelectedGameObject(m_currentCategory[m_currentWeaponIndex]);
    }

    /// <summary>
    /// Returns the nearest interactable button index from the current one in the given direction,
    /// or -1 if the category has no interactable buttons. Running off the end keeps the current
    /// index. Running off the start tries index 0 and yields -1 if that button is not interactable.
    /// Example: buttons [off, on, on] at index 1 moving left: 0 is off, step to -1, clamp to 0,
    /// still off, so -1 is returned and nothing moves.
    /// </summary>
    private int GetNextIndex(int _direction)
    {
        int result = m_currentWeaponIndex + _direction;
        bool found = false;
        bool foundInter = false;

        for (int i = 0; i < m_currentCategory.Count; i++)
        {
            if (m_currentCategory[i].GetComponent<Button>().interactable)
            {
                foundInter = true;
                break;
            }
        }
        if (!foundInter) return -1;

        while (!found)
        {
            if (_direction > 0)
            {
                // Past the last button the current index is returned, so the same weapon gets
                // clicked again.
                if (result >= m_currentCategory.Count)
                {
                    found = true;
                    result = m_currentWeaponIndex;
                    continue;
                }
            }
            else
            {
                if (result < 0)
                {
                    found = true;
                    result = 0;
                }
            }
            if (m_currentCategory[result].GetComponent<Button>().interactable)
                found = true;
            else
                result += _direction;

        }

        return result;
    }

    private void UpdateCurrentWeaponPos()
    {
        
    }
}
