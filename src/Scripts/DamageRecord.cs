/*
 * New-record popup: SetXPos sets the bonus amount and the localized caption, moves the popup to X
 * and plays its "show" trigger.
 */
using UnityEngine;

public class DamageRecord : MonoBehaviour {
	
	private RectTransform m_rectTransform;
	private Animator m_anim;
	private GameObject m_tri1;
	private GameObject m_tri2;
	private UnityEngine.UI.Text m_bonus;
	private UnityEngine.UI.Text m_caption;
	
	
	// Use this for initialization
	void Start () {
		m_rectTransform = (RectTransform)transform;
		m_anim = gameObject.GetComponent<Animator>();
		
		m_tri1 = transform.Find("bg").Find("triangle1").gameObject;
		m_tri2 = transform.Find("bg").Find("triangle2").gameObject;
		
		m_bonus = transform.Find("bg").Find("bonus").gameObject.GetComponent<UnityEngine.UI.Text>();
		m_caption = transform.Find("bg").Find("name").gameObject.GetComponent<UnityEngine.UI.Text>();
		
		// Only the first triangle shows until SetXPos flips the popup.
		m_tri2.SetActive(false);
	}
	
	public void SetXPos(float X, int newMoney)
	{
		// Past 1550 the popup is placed to the left of X: with width 300, X 1700 becomes 1700 -
		// 300 + 12 = 1412, and the second triangle replaces the first.
		if (X > 1550.0f)
		{
			X = X - m_rectTransform.rect.width + 12.0f;
			m_tri1.SetActive(false);
			m_tri2.SetActive(true);
		}
		
		m_bonus.text = "+ $" + newMoney;
		m_caption.text = Localization.GetText("t_new_record", Language.NULL).ToUpper();
		
		m_rectTransform.localPosition = new Vector3(X, m_rectTransform.localPosition.y, m_rectTransform.localPosition.z);
		
		m_anim.SetTrigger("show");
	}
}
