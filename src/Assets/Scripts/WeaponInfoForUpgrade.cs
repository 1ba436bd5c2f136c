/*
 * One weapon row on the upgrades screen. Every frame it asks UpgradesGUI for the weapon level and
 * lights level - 1 dots on its child UpgradesProgressor, so level 3 shows two dots. Hover and
 * click handlers forward to UpgradesGUI to show the description or buy an upgrade and play a GUI
 * sound. On a successful purchase the new level is pushed to PlacementGrid.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WeaponInfoForUpgrade : MonoBehaviour
{

    public int m_weaponId;

    string m_name = "";
    string m_nextUpgradeDescription = "";

    BuildingGUI b;

    public UpgradesGUI m_upgradesGUI;

    UpgradesProgressor m_progressor;

    PlacementGrid m_grid;

    Button m_button;

    Text m_displayName;

    GameObject m_selection;

    // Use this for initialization
    void Start()
    {
        b = GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI();
        m_grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
        m_name = BuildingGUI.GetWeaponNameById(m_weaponId);
        m_displayName = transform.Find("name").GetComponent<Text>();
        m_progressor = transform.Find("progresor").GetComponent<UpgradesProgressor>();
        m_button = transform.Find("button").GetComponent<Button>();
        if (transform.Find("selection"))
        {
            m_selection = transform.Find("selection").gameObject;
        }

        m_displayName.text = "";

        m_displayName.gameObject.SetActive(false);
    }

    void Awake()
    {
		// Awake runs before Start, so the button is found here and its pointer-exit handling runs
		// before the first frame.
		m_button = transform.Find ("button").GetComponent<Button> ();
		m_button.OnPointerExit (null);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateProgressor(m_upgradesGUI.GetWeaponLevel(m_weaponId) - 1);
    }

    public void SetUpgradeDescriptionText()
    {
        // A non-interactable button shows no description, no selection and plays no sound.
        if (m_button.interactable)
        {
            m_upgradesGUI.SetWeaponUpgradeDescription(m_weaponId, true);
            if (m_selection != null)
            {
                m_selection.SetActive(true);
            }
            UISounds.PlayGuiButton();
        }
    }

    public void ResetDescription()
    {
        m_upgradesGUI.ResetDescription();
    }

    public void UpgradeWeapon()
    {
        int i = m_upgradesGUI.UpgradeWeapon(m_weaponId);

        // A positive return counts as a bought upgrade, and the grid receives i + 1. Zero or less
        // plays the no-money sound.
        if (i > 0)
        {
            m_upgradesGUI.SetWeaponUpgradeDescription(m_weaponId, true);
            m_grid.UpdateWeaponslevel(m_weaponId, i + 1);
            UISounds.UpgradeWeapon();
        }
        else
        {
            UISounds.NoMoney();
        }
    }

    public void UpdateProgressor(int progress)
    {
        // The lookups repeat here because this can be called before Start has cached the children.
        if (m_progressor == null)
        {
            m_progressor = transform.Find("progresor").GetComponent<UpgradesProgressor>();
        }

        if (m_button == null)
        {
            m_button = transform.Find("button").GetComponent<Button>();
        }

        m_progressor.SetProgress(progress);
    }
}
