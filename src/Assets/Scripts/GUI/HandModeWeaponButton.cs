/*
 * Drives one hand-mode weapon button. It hides its gold badge once the full version is owned and
 * swaps the disabled sprite to a lock image and back. On hover it clears the weapon's pending
 * blink and shows its name through the shared hand-mode weapons panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandModeWeaponButton : MonoBehaviour
{
    public HM_WeaponType m_weaponType = HM_WeaponType.NONE;

    /// <summary>
    /// Holds the disabled sprite captured on the first swap, so RestoreSpriteState can put it back
    /// however many times the lock sprite is applied.
    /// </summary>
    private Sprite m_originalDisabledSprite = null;
    private bool m_locked = false;
    private Animator m_blink = null;
    private Transform m_goldImg = null;

    public bool locked
    {
        get { return m_locked; }
        set { m_locked = value; }
    }
    private void Start()
    {
        m_goldImg = transform.Find("gold");
        UpdateGoldVisibility();
    }

    void Update ()
    {
        // Polled every frame, so the badge hides on the first frame the full version is reported.
        UpdateGoldVisibility();
    }

    private void UpdateGoldVisibility()
    {
        if (m_goldImg != null && m_goldImg.gameObject.activeSelf && IAPManager.HasFullVersion())
        {
            m_goldImg.gameObject.SetActive(false);
        }
    }

    public void ChangeDisabledStateSprite(Sprite spr)
    {
        if (spr == null)
            return;
        Button b = GetComponent<Button>();
        // Only the first call records the original, so repeated locks never overwrite it with the
        // lock sprite.
        if (m_originalDisabledSprite == null)
            m_originalDisabledSprite = b.spriteState.disabledSprite;
        var spriteState = new SpriteState();
        spriteState.disabledSprite = spr;
        spriteState.highlightedSprite = b.spriteState.highlightedSprite;
        spriteState.pressedSprite = b.spriteState.pressedSprite;
        b.spriteState = spriteState;
    }
    public void RestoreSpriteState()
    {
        ChangeDisabledStateSprite(m_originalDisabledSprite);
    }
    public void MouseOver()
    {
        if (!m_locked)
        {
            GUIManager.instance.handModeWeaponsGUI.RemoveFromBlink(m_weaponType);
            GUIManager.instance.handModeWeaponsGUI.UpdateWeaponName(m_weaponType);
            Blink(false);
        }
    }

    public void Blink(bool flag)
    {
        // Looks up the Animator of the "avaible" child lazily, on first use.
        if (m_blink == null)
            m_blink = transform.Find("avaible").GetComponent<Animator>();
        m_blink.SetBool("new", flag);
    }
}
