/*
 * Scales this object along x to the fraction of achievements completed in the current mode: lab
 * (mode 1, out of 118), dungeon (mode 4, out of 98) or hand mode (out of 76). Each branch passes
 * the count to two Steam achievement calls. When all are done and createCompletedMgs is set, it
 * calls GameComplete. At half progress or more it opens the Zombi skin. Any other mode gives a
 * zero-width bar.
 */
using UnityEngine;

public class TotalAchievementsProgress : MonoBehaviour
{
	void Start ()
	{

	}

	void Update ()
	{

	}

	public void UpdateProgress(bool createCompletedMgs)
	{
		float prc = 0f;

		if ( GameMode.GetGameMode() == 1 ) // LAB
		{
			int num = (int)GameSave.GetCompletedLabAchievementNum();

			// Example: 59 of 118 gives 0.5, which is enough to open the skin.
			prc = num / (float)118;

			GameSave.OpenSteamAchievement( 2, num, 60 , false, true);

			GameSave.OpenSteamAchievement( 3, num, 118 , false, true);

			if (num == 118 &&createCompletedMgs)
			{
				Game.instance.GameComplete(); 
			}
		}		
		else if ( GameMode.GetGameMode() == 4 ) // DUNGEON
		{
			int num = (int)GameSave.GetCompletedDungeonAchievementNum();
			
			prc = num / (float)98;

			GameSave.OpenSteamAchievement( 57, num, 48 , false, true);

			GameSave.OpenSteamAchievement( 58, num, 98 , false, true);

			if (num == 98 &&createCompletedMgs)
			{
				Game.instance.GameComplete(); 
			}
		}
		else if ( GameMode.IsHandMode() ) // HAND
		{
			int num = (int)GameSave.GetCompletedHandAchievementNum();
			
			prc = num / (float)76;

			GameSave.OpenSteamAchievement( 69, num, 38 , false, true);

			GameSave.OpenSteamAchievement( 70, num, 76 , false, true);
			if (num == 76 &&createCompletedMgs)
			{
				Game.instance.GameComplete(); 
			}
		}

		transform.localScale = new Vector3( prc, 1, 1 );

		if ( prc >= 0.5f )
		{
			SkinManager.instance.OpenSkin( SkinEnum.Zombi );
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public float GetPrc()
	{
		// Reads back the fraction that UpdateProgress stored as the x scale.
		return transform.localScale.x;
	}
}
