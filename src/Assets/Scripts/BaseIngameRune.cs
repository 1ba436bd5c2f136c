/*
 * A rune: Apply keeps the weapon it acts on, and Remove clears it.
 */
using UnityEngine;

public class BaseIngameRune : MonoBehaviour
{
	protected BaseWeapon m_weapon;

	public virtual void Apply(BaseWeapon weapon)
	{
		m_weapon = weapon;
	}

	public virtual void Remove()
	{
		m_weapon = null;
	}
}
