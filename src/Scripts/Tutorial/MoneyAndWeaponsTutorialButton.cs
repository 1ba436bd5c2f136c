/*
 * Advances one of two tutorial flows by a single step, at most once, either on click or when the
 * object is destroyed.
 */
using UnityEngine;

public class MoneyAndWeaponsTutorialButton : MonoBehaviour
{
    private bool m_done;

    void Start () {
	
	}
	
	void Update () {
	
	}

    public void OnClickEv()
    {
        // After a click, this makes the later OnDestroy call do nothing.
        if (m_done)
            return;
        m_done = true;
        // Armory progress 5 advances to 6 and is saved, and the armory stage display is set to -1.
        if ((GameMode.IsHandMode() || GameMode.GetGameMode() == 100) && GameSave.GetArmoryTutorialProgress() == 5)
        {
            GameSave.SetArmoryTutorialProgress(6);
            GameSave.Save(false);
            if (GameObject.Find("Canvas") != null)
            {
                GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(-1);
            }
        }
        else if (GameSave.GetTutorialProgress() == 7 || GameSave.GetTutorialProgress() == 6)
        {
            // Progress 6 or 7 passes 4 to SetVisibleAchievements, moves the second tutorial to
            // stage 8 and saves.
            GameObject.Find("Canvas").GetComponent<GUIManager>().GetBaseGUI().SetVisibleAchievements(4);
            GameObject.Find("Canvas").GetComponent<GUIManager>().SetTutorialStage2(8);
            GameSave.SetTutorialProgress2(8);
            GameSave.Save(false);
        }
    }

    void OnDestroy()

    {
        OnClickEv();
    }
}
