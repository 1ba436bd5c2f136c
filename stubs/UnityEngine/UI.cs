// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Slider, Toggle, Dropdown,
// InputField and their navigation/sprite/colour settings; UnityEngine: Canvas, Font). The controls keep their state
// (text, colour, sprite, value, interactable ...) and Button.onClick calls its listeners; nothing is laid out, rendered
// or hit-tested. Written from what src/ calls.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Font : Object
    {
        /// <summary>No glyphs are loaded here: reports no character (info left empty), as Unity does for a missing glyph.</summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo();
            return false;
        }
    }

    public struct CharacterInfo
    {
        public int advance;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        static Material s_defaultMaterial;
        Material m_material;

        public Color color = Color.white;
        public bool raycastTarget = true;
        /// <summary>The material set, else the UI default one (shared by all graphics), as in Unity.</summary>
        public Material material
        {
            get { return m_material ?? (s_defaultMaterial ?? (s_defaultMaterial = new Material((Material)null) { name = "Default UI Material" })); }
            set { m_material = value; }
        }
        /// <summary>Would rebuild the rendering material: nothing to do.</summary>
        public void SetMaterialDirty() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_text = "";

        /// <summary>null is kept as "", as in Unity.</summary>
        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        public Font font;
        public int fontSize = 14;
        /// <summary>No text layout here: 0.</summary>
        public float preferredWidth { get { return 0f; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>The RectTransform takes the sprite's size in canvas units (100 per world unit), as in Unity.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt)
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height) * (100f / sprite.pixelsPerUnit);
        }
    }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
        public SpriteState spriteState;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f) };

        /// <summary>Only the highlight would change (rendering): nothing to do.</summary>
        public void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        // Listeners added at run time are not copied by Instantiate, as in Unity: each button has its own event.
        readonly ButtonClickedEvent m_onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_onClick; } }
    }

    public class Slider : Selectable
    {
        float m_min, m_max = 1f, m_value;

        public float minValue { get { return m_min; } set { m_min = value; this.value = m_value; } }
        public float maxValue { get { return m_max; } set { m_max = value; this.value = m_value; } }
        /// <summary>Kept within [minValue, maxValue], as in Unity.</summary>
        public float value { get { return m_value; } set { m_value = Mathf.Clamp(value, m_min, m_max); } }
    }

    public class Toggle : Selectable { }

    public class Dropdown : Selectable
    {
        public int value;
    }

    public class InputField : Selectable
    {
        string m_text = "";

        /// <summary>null is kept as "", as in Unity.</summary>
        public string text { get { return m_text; } set { m_text = value ?? ""; } }
    }
}
