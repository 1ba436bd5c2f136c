/*
 * Drives the in-game HUD: the money counter, up to four achievement widgets, the upgrades button,
 * the full-screen overlays and the "sandbox" label. Init must run first, because it finds the
 * child objects by name and caches them. Update then polls the player's dollars every frame. The
 * other public methods pass game events and visibility changes on to each cached achievement
 * widget. The fourth achievement is optional, so each use of it checks that it was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseGUI : MonoBehaviour {
    private GUIAchievement m_ach1;
    private GUIAchievement m_ach2;
    private GUIAchievement m_ach3;
    private GUIAchievement m_ach4;
    private Text m_dollars;
    private Animator m_moneyAnim;
    private Animator m_upgradesBAnim;
    private int m_prevMoney = 0;
    private int m_newMoney = 0;

    /// <summary>
    /// Full-screen overlay objects. Black and hit 2 are switched on together for mobile
    /// descriptions, while hit 1 is only cached.
    /// </summary>
    private GameObject m_allScreenBlack;
    private GameObject m_allScreenHit1;
    private GameObject m_allScreenHit2;

    /// <summary>
    /// The fixed children must exist or Find returns null and GetComponent throws. In M_NONE and
    /// M_DESERT the upgrades button, its animator and line_2 are hidden.
    /// </summary>
    public void Init() {
        m_ach1 = transform.Find("achievement_1").GetComponent<GUIAchievement>();
        m_ach2 = transform.Find("achievement_2").GetComponent<GUIAchievement>();
        m_ach3 = transform.Find("achievement_3").GetComponent<GUIAchievement>();
        if(transform.Find("achievement_4")) {
            m_ach4 = transform.Find("achievement_4").GetComponent<GUIAchievement>();
        }
        m_dollars = transform.Find("money").GetComponent<Text>();
        m_moneyAnim = transform.Find("money").GetComponent<Animator>();
        m_upgradesBAnim = transform.Find("upgrades").GetComponent<Animator>();
        m_allScreenBlack = transform.Find("all_screen_black").gameObject;
        m_allScreenHit1 = transform.Find("all_screen_hit_1").gameObject;
        m_allScreenHit2 = transform.Find("all_screen_hit_2").gameObject;
        m_allScreenHit2.SetActive(false);
        m_allScreenBlack.SetActive(false);
        if(GameMode.GetGameMode() == GameMode.M_NONE || GameMode.GetGameMode() == GameMode.M_DESERT) {
            transform.Find("upgrades").gameObject.SetActive(false);
            m_upgradesBAnim.enabled = false;
            transform.Find("line_2").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the first num widgets and hides the rest. For example, num = 2 forces achievements 1
    /// and 2 visible and 3 and 4 hidden, and only 1 and 2 get InitIfNot.
    /// </summary>
    public void SetVisibleAchievements(int num) {
        m_ach1.gameObject.GetComponent<Animator>().SetBool("force_visible", num >= 1);
        m_ach2.gameObject.GetComponent<Animator>().SetBool("force_visible", num >= 2);
        m_ach3.gameObject.GetComponent<Animator>().SetBool("force_visible", num >= 3);
        // On non-iPad layouts any open mobile description is closed whenever visibility changes.
        if(!GUIManager.IS_IPAD) {
            m_ach1.gameObject.GetComponent<GUIAchievement>().HideMobileDescription();
            m_ach2.gameObject.GetComponent<GUIAchievement>().HideMobileDescription();
            m_ach3.gameObject.GetComponent<GUIAchievement>().HideMobileDescription();
        }
        if(m_ach4) {
            m_ach4.gameObject.GetComponent<Animator>().SetBool("force_visible", num >= 4);
        }
        if(num >= 1) {
            m_ach1.InitIfNot();
        }
        if(num >= 2) {
            m_ach2.InitIfNot();
        }
        if(num >= 3) {
            m_ach3.InitIfNot();
        }
        if(num >= 4 && m_ach4 != null) {
            m_ach4.InitIfNot();
        }
    }

    /// <summary>
    /// Localizes the label and subscribes to language changes so UpdateText refreshes it. OnDestroy
    /// removes the subscription.
    /// </summary>
    public void ShowDesertLabel() {
        Transform label_t = transform.Find("sandbox");
        label_t.GetComponent<Text>().text = Localization.GetText("desert", Language.NULL);
        label_t.GetComponent<Text>().enabled = true;
        Localization.Instance.OnChangeLang += UpdateText;
        label_t.gameObject.SetActive(true);
        // Hides every child, then turns back on only description_bg.
        for(int i = 0; i < label_t.childCount; i++) {
            label_t.GetChild(i).gameObject.SetActive(false);
        }
        label_t.Find("description_bg").gameObject.SetActive(true);
    }

    public void UpdateText() {
        transform.Find("sandbox").GetComponent<Text>().text = Localization.GetText("desert", Language.NULL);
    }

    public void ShowSendboxLabel() {
        transform.Find("sandbox").gameObject.SetActive(true);
    }

    public void HideSendboxLabel() {
        transform.Find("sandbox").gameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws the text only when the value differs from the last one shown. Sandbox and M_NONE
    /// always show 99999 without the blink trigger.
    /// </summary>
    void Update() {
        m_newMoney = PlayerMoney.GetDollars();
        if(GameMode.GetInSandbox() || GameMode.GetGameMode() == GameMode.M_NONE) {
            m_newMoney = 99999;
            if(m_prevMoney != m_newMoney) {
                m_dollars.text = "$99999";
                m_prevMoney = m_newMoney;
            }
        } else {
            if(m_prevMoney != m_newMoney) {
                m_dollars.text = "$" + m_newMoney;
                m_moneyAnim.SetTrigger("need_blink");
                m_prevMoney = m_newMoney;
            }   
        }
    }

    public void ResetAchievements() {
        m_ach1.Reset();
        m_ach2.Reset();
        m_ach3.Reset();
        if(m_ach4) {
            m_ach4.Reset();
        }
    }

    public void InitAllAchievements() {
        
    }

    /// <summary>
    /// Only the first achievement gets StartGame, and the others are reset.
    /// </summary>
    public void StartGame() {
        m_ach1.StartGame();
        m_ach2.Reset();
        m_ach3.Reset();
        if(m_ach4) {
            m_ach4.Reset();
        }
    }

    public void OnWeaponAttack(int type, GameObject weapon) {
        m_ach1.OnWeaponAttack(type, weapon);
        m_ach2.OnWeaponAttack(type, weapon);
        m_ach3.OnWeaponAttack(type, weapon);
        if(m_ach4) {
            m_ach4.OnWeaponAttack(type, weapon);
        }
    }

    public void StartUpgradesBlink() {
        m_upgradesBAnim.SetBool("blink", true);
    }

    public void StopUpgradesBlink() {
        m_upgradesBAnim.SetBool("blink", false);
    }

    /// <summary>
    /// Skipped when the overlay is missing, in sandbox, or in M_NONE. The fourth achievement has no
    /// mobile description here.
    /// </summary>
    public void ShowMobileDescriptions() {
        if(m_allScreenBlack && !GameMode.GetInSandbox() && GameMode.GetGameMode() != GameMode.M_NONE) {
            m_allScreenBlack.SetActive(true);
            m_allScreenHit2.SetActive(true);
            m_ach1.ShowMobileDescription();
            m_ach2.ShowMobileDescription();
            m_ach3.ShowMobileDescription();
        }
    }

    public void HideMobileDescriptions() {
        if(m_allScreenBlack) {
            m_allScreenBlack.SetActive(false);
            m_allScreenHit2.SetActive(false);
            m_ach1.HideMobileDescription();
            m_ach2.HideMobileDescription();
            m_ach3.HideMobileDescription();
        }   
    }

    public void Zoom() {
        GameObject.Find("Main Camera").GetComponent<MainCamera>().SetInZoom(true);
    }

    /// <summary>
    /// Pairs with the subscription in ShowDesertLabel.
    /// </summary>
    void OnDestroy() {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    /// <summary>
    /// Null checks let this run before Init or when the fourth widget is absent.
    /// </summary>
    public void CompleteCurrentAchievements() {
        if(m_ach1 != null) {
            m_ach1.ForceComplete();
        }
        if(m_ach2 != null) {
            m_ach2.ForceComplete();
        }
        if(m_ach3 != null) {
            m_ach3.ForceComplete();
        }
        if(m_ach4 != null) {
            m_ach4.ForceComplete();
        }
    }
}
