/*
 * Declares an achievement type that adds no state and no overrides.
 */
using UnityEngine;

public class Achievement174 : BaseAchievement
{
	public Achievement174()
	{
	}
}
