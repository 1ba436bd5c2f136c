/*
 * Shows a row of hearts cloned from a template that Start hides. AddHeart places each clone
 * m_heartSize apart along local x, based on the current count, and can fire its "bonus" trigger.
 * DecHeart fires "hide" on the last heart and drops it from the list, so the next heart added
 * takes that slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuillotineHearts : MonoBehaviour
{
    public GameObject m_heartTemplate;

    public float m_heartSize=0.5f;

    List<GameObject> m_hearts = new List<GameObject>();

    // Start is called before the first frame update
    public void Start()
    {
        m_heartTemplate.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddHeart(bool bonus)
	{
        GameObject heart = Instantiate(m_heartTemplate);
        heart.SetActive(true);
        heart.transform.parent = transform;
        heart.transform.localPosition = new Vector3(m_hearts.Count * m_heartSize, 0, 0);
		if(bonus==true)
			heart.GetComponent<Animator>().SetTrigger("bonus");
		m_hearts.Add(heart);
	}
	public void DecHeart()
	{
		if(m_hearts.Count>0)
		{
			GameObject heart = m_hearts[m_hearts.Count-1];
			heart.GetComponent<Animator>().SetTrigger("hide");
			m_hearts.Remove(heart);
		}
	}
}
