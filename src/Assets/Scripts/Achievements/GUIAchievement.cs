/*
 * Drives one on-screen achievement slot: it creates the current achievement, shows its number,
 * name, description and reward, and polls it each frame to scale the progress bar. On completion
 * it pays the reward, records and saves it, plays the completion animation and sound, and stops
 * polling until NextAchievement loads another. Init must run, through InitIfNot, before
 * InitAchievement or IsNextAchievementExist, since it finds the child references those use. While
 * enabled, a language change re-reads the name and description.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIAchievement : MonoBehaviour {
    public int m_id = 1;
	private Text m_idText;
	private Text m_name;
	private Text m_description;
	private Text m_reward;
	private BaseAchievement m_currAchievement;
	private bool m_updateAchievement = true;
	private Animator m_animator;
	private GameObject m_progress;
    private GameObject m_description2Bg;
    bool m_inited = false;

	/// <summary>
	/// Looks up children by fixed names; outside iPad layout the description starts hidden behind
	/// description2_bg until ShowMobileDescription reveals it.
	/// </summary>
	private void Init() {
		m_idText = transform.Find("ach_num").GetComponent<Text>();
		m_name = transform.Find("caption").GetComponent<Text>();
		m_description = transform.Find("description").GetComponent<Text>();
		m_reward = transform.Find("reward").GetComponent<Text>();

		m_progress = transform.Find("ach_progress").gameObject;
        m_animator = GetComponent<Animator>();

        if (!GUIManager.IS_IPAD)
        {
            m_description2Bg = transform.Find("description2_bg").gameObject;
            m_description2Bg.SetActive(false);
            m_description.enabled = false;
        }


        UpdateText();
    }

    public void OnEnable() {
        Localization.Instance.OnChangeLang += UpdateText;
    }

    public void OnDisable() {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    public void ShowMobileDescription() {
        m_description = transform.Find("description").GetComponent<Text>();
        m_description2Bg = transform.Find("description2_bg").gameObject;
        

        if (m_description2Bg) {
            m_description2Bg.SetActive(true);
            m_description.enabled = true;
        }
    }

    public void HideMobileDescription() {
        m_description = transform.Find("description").GetComponent<Text>();
        m_description2Bg = transform.Find("description2_bg").gameObject;

        if (m_description2Bg) {
            m_description2Bg.SetActive(false);
            m_description.enabled = false;
        }
    }

	public void Reset() {
		if (m_currAchievement != null) {
			m_currAchievement.Init();
		}
	}

	public void StartGame() {
		if (m_currAchievement != null) {
			m_currAchievement.GameStart();
		}
	}

	public void OnWeaponAttack(int type, GameObject weapon) {
		if (m_currAchievement != null) {
			m_currAchievement.OnWeaponAttack(type, weapon);
		}
	}

	public void ForceComplete() {
		if (m_currAchievement != null) {
			m_currAchievement.ForceComplete();
		}
	}

	public void InitIfNot() {
		Init();
        // Init re-runs on every call, refreshing child references and text, but the achievement is
        // created only on the first call.
        if(!m_inited) {
            InitAchievement();
            m_inited = true;
        }
	}

	public void InitAchievement() {
        // Returns early while the slot is inactive in the hierarchy, leaving m_currAchievement
        // unchanged.
        if (!gameObject.activeInHierarchy) return;

        m_currAchievement = BaseAchievement.Create(-1);
		if (m_currAchievement != null) {
			m_idText.text = string.Empty + (m_currAchievement.m_id + 1);
			m_name.text = m_currAchievement.m_name;
			m_description.text = m_currAchievement.m_description;
			// Reward type 1 is paid in dollars and shown green; any other type is euros, shown
			// cyan.
			if (m_currAchievement.m_rewardType == 1) {
				m_reward.text = "$" + m_currAchievement.m_reward;
				m_reward.color = new Color(0, 1, 0);
			} else {
				m_reward.text = "€" + m_currAchievement.m_reward;
				m_reward.color = new Color(0, 1, 1);
			}
		} else {		
			// With no achievement to show, the whole slot is hidden.
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns nothing; it sets the animator's visible flag from BaseAchievement.CanCreate, also
	/// clearing force_visible when none can be created.
	/// </summary>
	public void IsNextAchievementExist() {
		if (BaseAchievement.CanCreate()) {
            m_animator.SetBool("visible", true);
		} else {
            m_animator.SetBool("visible", false);
			m_animator.SetBool("force_visible", false);
		}
	}

	void NextAchievement() {
		// Re-enables the polling that Update switched off on completion, then loads the next
		// achievement.
		m_updateAchievement = true;
		InitAchievement();
	}

	void Update() {
		// Polling is skipped in sandbox, in game mode 3, with no achievement loaded, and after
		// completion.
		if (!GameMode.GetInSandbox() && GameMode.GetGameMode() != 3 && m_currAchievement != null && m_updateAchievement) {
			m_currAchievement.Update();
			float progress = m_currAchievement.GetGrogress();
			Vector3 scale = new Vector3(progress, 1);
			m_progress.transform.localScale = scale;
			if (m_currAchievement.IsCompleted()) {
                if (m_currAchievement.m_rewardType == 1) {
                    PlayerMoney.IncDollars(m_currAchievement.m_reward, true);
				} else {
					PlayerMoney.IncEuros(m_currAchievement.m_reward);
				}

				// The saved id is offset by game mode: id 5 is stored as 123 in dungeon mode, 221
				// in hand mode, and 5 otherwise.
				int offset = 0;
				if (GameMode.IsDungeonMode()) {
					offset = 118;
				} else if (GameMode.IsHandMode()) {
					offset = 216;
				}
				GameSave.CompleteAchievement(m_currAchievement.m_id + offset);
				GameObject.Find("Canvas").GetComponent<GUIManager>().GetAchievementProgress().UpdateProgress(true);
				// The save is written only once tutorial progress has reached 8.
				if (GameSave.GetTutorialProgress() >= 8) {
					GameSave.Save(false);
				}

                if(!GameSave.IsSteamAchievementOpened(1)) {
                    GameSave.OpenSteamAchievement(1);
                }
                
                m_animator.SetTrigger("completed");
                // Clearing this flag stops the reward from being paid again on later frames.
                m_updateAchievement = false;
                UISounds.AchiveComplete();

                if(BaseAchievement.IsNeedSlowDownTime(m_currAchievement.m_number)) {
                    StartCoroutine(SlowDownTime(0.3f));
                }

			}
		}
	}

    /// <summary>
    /// Sets game speed to 0.2, waits the given seconds, and restores the earlier speed only if
    /// nothing else changed it meanwhile.
    /// </summary>
    IEnumerator SlowDownTime(float time) {
        float slowTime = 0.2f;
        float prevSpeed = Game.instance.m_timeSpeed;
        Game.instance.SetSpeed(slowTime);
        yield return new WaitForSeconds(time);
        if(Game.instance.m_timeSpeed == slowTime) {
            Game.instance.SetSpeed(prevSpeed);
        }
    }

	private void UpdateText() {
		if (m_currAchievement != null) {
			// Reads localized text under keys built from the achievement number, for example
			// ach_12 and ach_12_description.
			m_name.text = Localization.GetText("ach_" + m_currAchievement.m_number, Localization.currentLanguage);
			m_description.text = Localization.GetText("ach_" + m_currAchievement.m_number + "_description", Localization.currentLanguage);
		}
	}

    private void OnDestroy() {
        StopAllCoroutines();
    }
}
