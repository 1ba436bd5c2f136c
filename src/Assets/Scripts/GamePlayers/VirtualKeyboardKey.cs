/*
 * Turns one button into a keyboard key. In Start it hooks its own onClick and subscribes to caps
 * changes, so it relabels its "text" child when caps toggles. A click sends the key's character, a
 * space, a backspace or a caps toggle to VirtualKeyboard.instance. ENTER does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class VirtualKeyboardKey : MonoBehaviour
{
    public enum SpecialKey
    {
        NOT_SPECIAL,
        CAPS,
        BACKSPACE,
        ENTER,
        SPACE
    }

    [SerializeField]
    SpecialKey m_keyType;
    [SerializeField]
    string m_mainChar = string.Empty;
    [SerializeField]
    string m_capsChar = string.Empty;
    

    /// <summary>
    /// VirtualKeyboard.instance must already be set when this runs, or the subscription fails.
    /// </summary>
    void Start()
    {
        AddEventListener();
        VirtualKeyboard.instance.OnChangeCaps += ChangeCaps;
    }

    void AddEventListener()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(ButtonClick);
    }

    void OnEnable()
    {
        
    }

    void OnDestroy()
    {
        // Unity's bool check on the instance is false once the keyboard has been destroyed, so the
        // unsubscribe is skipped then.
        if(VirtualKeyboard.instance)
        {
            VirtualKeyboard.instance.OnChangeCaps -= ChangeCaps;
        }
    }

    /// <summary>
    /// A key with no character for the new case keeps its current label.
    /// </summary>
    void ChangeCaps(bool _isCaps)
    {
        if(_isCaps)
        {
            if (m_capsChar != string.Empty)
            {
                transform.Find("text").GetComponent<Text>().text = m_capsChar;
            }
        }
        else
        {
            if (m_mainChar != string.Empty)
            {
                transform.Find("text").GetComponent<Text>().text = m_mainChar;
            }
        }
    }

    void Update()
    {

    }

    public void ButtonClick()
    {
        switch (m_keyType)
        {
            case SpecialKey.NOT_SPECIAL:
                // With caps on but no caps character, the key falls back to m_mainChar.
                if (VirtualKeyboard.instance.isCaps && m_capsChar != string.Empty)
                {
                    VirtualKeyboard.instance.Print(m_capsChar);
                }
                else
                {
                    VirtualKeyboard.instance.Print(m_mainChar);
                }
                break;
            case SpecialKey.SPACE:
                VirtualKeyboard.instance.Print(" ");
                break;
            case SpecialKey.BACKSPACE:
                VirtualKeyboard.instance.BackSpace();
                break;
            case SpecialKey.CAPS:
                VirtualKeyboard.instance.SetCaps(!VirtualKeyboard.instance.isCaps);
                break;
            case SpecialKey.ENTER:
                break;
        }
    }
}
