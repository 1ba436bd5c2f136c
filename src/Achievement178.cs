/*
 * Declares an achievement type with no state or overrides of its own.
 */
using UnityEngine;

public class Achievement178 : BaseAchievement
{
	public Achievement178()
	{
	}
}
