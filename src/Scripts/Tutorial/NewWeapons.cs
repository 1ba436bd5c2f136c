/*
 * Stacks "new weapon" notices downward under this object and slides them back up when the first
 * one is removed. AddWeapon places each entry one SIZE_Y below the last. HideLastWeapon destroys
 * list index 0 and sets a flag, and Update then eases the remaining entries upward until the new
 * first entry sits at y 0.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class NewWeapons : MonoBehaviour {

    public GameObject m_newWeaponPrefab;
    /// <summary>
    /// Vertical spacing between stacked entries.
    /// </summary>
    private const float SIZE_Y = 87;

    private List<GameObject> m_newWeapons = new List<GameObject>();

    private bool m_needChangePos = false;

    void Start () {
	
	}
	
	void Update () {
        if (m_needChangePos)
        {
            float step = 0;
            if (m_newWeapons.Count > 0)
            {
                step = m_newWeapons[0].transform.localPosition.y;
                // Each frame moves every entry by 10% of the first entry's offset, so at -87
                // everything moves up 8.7. Once that step falls below 0.1, the whole remaining
                // offset is applied so the first entry lands exactly on 0 and the flag clears.
                step *= 0.1f;
                // Only the first entry shows its triangle.
                m_newWeapons[0].transform.Find("bg").Find("triangle").gameObject.SetActive(true);
                if (Mathf.Abs(step) < 0.1f)
                {
                    step = m_newWeapons[0].transform.localPosition.y;
                    m_needChangePos = false;
                }
            }
            for (int i = 0; i < m_newWeapons.Count; i++)
            {
                RectTransform rect = (RectTransform)m_newWeapons[i].transform;
                rect.localPosition = new Vector3(-155.0f, rect.localPosition.y - step, 0.0f);
            }
        }
	}

    public void AddWeapon(string text, Image icon,float posX)
    {
        RectTransform rect = gameObject.transform as RectTransform;
        rect.localPosition = new Vector3(posX, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        GameObject newGO = Instantiate(m_newWeaponPrefab, rect);
        RectTransform newRect = newGO.transform as RectTransform;
        newGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        float posY = 0;
        if (m_newWeapons.Count > 0)
        {
            // For example, entries at 0 and -87 put the next one at -174.
            posY = m_newWeapons[m_newWeapons.Count - 1].transform.localPosition.y - SIZE_Y;
            newGO.transform.Find("bg").Find("triangle").gameObject.SetActive(false);
        }
        newRect.localPosition = new Vector3(-155.0f, posY, 0.0f);

        Image imgIcon = newGO.transform.Find("bg").Find("icon").GetComponent<Image>();
        Text txtName = newGO.transform.Find("bg").Find("name").GetComponent<Text>();
        Text txtCaption = newGO.transform.Find("bg").Find("caption").GetComponent<Text>();

        txtName.text = text;
        imgIcon.sprite = icon.sprite;
        txtCaption.text = Localization.GetText("t_new_weapon", Language.NULL).ToUpper();


        newGO.GetComponent<Animator>().SetTrigger("need_show");

        m_newWeapons.Add(newGO);
    }

    public void HideLastWeapon()
    {
        m_needChangePos = true;
        // Needs at least one entry. The object is destroyed later in the frame but leaves the list
        // right away.
        Destroy(m_newWeapons[0]);
        m_newWeapons.RemoveAt(0);
    }
}
