/*
 * Awake registers the static instance and the TextMesh. Each Update moves the text to the current
 * weapon's position raised by its priceOffset. Show activates it and writes "$" and that weapon's
 * m_price; Hide deactivates it and ClearText empties it.
 */
using UnityEngine;

// the price of the hand weapon in use, shown above it
public class HM_WeaponPrice : MonoBehaviour
{
	static HM_WeaponPrice m_instance;

	TextMesh m_text;

	void Awake()
	{
		m_instance = this;
		m_text = GetComponent<TextMesh>();
	}

	void OnDestroy()
	{
		m_instance = null;
	}

	void Update()
	{
		GameObject weapon = CurrentWeapon();

		if (weapon != null)
		{
			transform.position = weapon.transform.position + new Vector3(0f, weapon.GetComponent<HM_BaseWeapon>().priceOffset, 0f);
		}
	}

	public static HM_WeaponPrice instance
	{
		get{ return m_instance;}
	}

	public void Show()
	{
		gameObject.SetActive(true);

		GameObject weapon = CurrentWeapon();

		if (weapon != null)
		{
			m_text.text = "$" + weapon.GetComponent<HM_BaseWeapon>().m_price;
		}
	}

	public void Hide()
	{
		// Deactivating stops Update but leaves instance set, so Show can bring the text back.
		gameObject.SetActive(false);
	}

	public void ClearText()
	{
		m_text.text = string.Empty;
	}

	GameObject CurrentWeapon()
	{
		if (HM_WeaponCreater.instance == null) return null;

		return HM_WeaponCreater.instance.currentWeapon;
	}
}
