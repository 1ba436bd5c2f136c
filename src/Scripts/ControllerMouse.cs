/*
 * Virtual cursor for gamepad play. While the current menu is SELECTING_WEAPONS or TUTORIAL and the
 * gamepad is active, the left stick moves an Image across the canvas, and when the stick is
 * released the cursor snaps to a nearby grid object. The cursor is kept in m_mousePos as an offset
 * from the screen centre divided by MainCamera.GAME_SCALE_X, and mousePosition converts it back to
 * screen pixels. Switching input device reseeds the cursor from the carried object or the real
 * mouse, and hides it when leaving the gamepad. The singleton is registered in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerMouse : MonoBehaviour
{
    private static ControllerMouse m_instance = null;
    private Image m_mouseIcon = null;
    private bool m_needUpdate = false;
    private bool m_isStoped = false;

    private InputType m_prevType;

    private float m_mouseSpeed = 8;
    private Vector3 m_mousePos = new Vector3();
    private float m_magnetizeRadius = 0.6f; 

    void Start()
    {
        MyInputManager.instance.OnChangeInput += UpdateInput;

        m_instance = this;
        m_mouseIcon = GetComponent<Image>();
        m_mouseIcon.enabled = false;
        transform.position = Vector3.zero;
        // Seeded as GAMEPAD, so the first UpdateInput call on a gamepad seeds from the carried
        // object rather than from the mouse.
        m_prevType = InputType.GAMEPAD;
        UpdateInput(MyInputManager.instance.currentInput);

        IconShow(false);
    }

    void OnDestroy()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
    }

    private void UpdateInput(InputType _type)
    {
        if (_type == InputType.GAMEPAD)
        {
            m_needUpdate = true;
            // Only these menus reseed the cursor; in other menus it keeps its last position.
            if (MyInputManager.instance.currentMenu == MenuType.INGAME || MyInputManager.instance.currentMenu == MenuType.SELECTING_WEAPONS || MyInputManager.instance.currentMenu == MenuType.TUTORIAL)
            {
                if (m_prevType == InputType.GAMEPAD)
                {
                    if (Game.instance.placementGrid.IsCurrObjectExist())
                    {
                        // Both axes divide by the X scale, which the mousePosition getter
                        // reverses.
                        m_mousePos.x = (Game.instance.placementGrid.GetCurrObjectScreenPos().x - Screen.width / 2) / MainCamera.GAME_SCALE_X;
                        m_mousePos.y = (Game.instance.placementGrid.GetCurrObjectScreenPos().y - Screen.height / 2) / MainCamera.GAME_SCALE_X;
                    }
                }
                else
                {
                    m_mousePos.x = (Input.mousePosition.x - Screen.width / 2) / MainCamera.GAME_SCALE_X;
                    m_mousePos.y = (Input.mousePosition.y - Screen.height / 2) / MainCamera.GAME_SCALE_X;
                }
            }
        }
        else
        {
            m_mouseIcon.enabled = false;
            m_needUpdate = false;
            IconShow(false);
            // Leaving the gamepad while choosing weapons drops back to the in-game menu.
            if (MyInputManager.instance.currentMenu == MenuType.SELECTING_WEAPONS)
                MyInputManager.instance.ChangeMenu(MenuType.INGAME);
        }
        m_prevType = _type;
    }

    void Update()
    {
        if (MyInputManager.instance.currentMenu != MenuType.SELECTING_WEAPONS && MyInputManager.instance.currentMenu != MenuType.TUTORIAL) return;
        if (!m_needUpdate) return;
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        float axisX = Controller.GetAxis(Controller.LEFT_STICK_X);
        float axisY = Controller.GetAxis(Controller.LEFT_STICK_Y);

        // Snapping is tried once per release: the first frame with both axes at zero sets the stop
        // flag, and any movement clears it.
        if (!m_isStoped)
        {
            if (axisX == 0 && axisY == 0)
            {
                m_isStoped = true;
                TryToMagnetize();
            }
        }
        if (axisX != 0 || axisY != 0)
        {
            if (!WeaponInfo.instance.isHide)
                WeaponInfo.instance.Hide();
            m_isStoped = false;
        }

        // m_needUpdate is true when this is called from Update, so the cursor is clamped and
        // redrawn on every such frame. Example: axisX 0.5 at speed 8 moves 4 units per frame,
        // stopping at x 955.
        if (axisX != 0 || axisY != 0 || m_needUpdate)
        {
            m_mousePos.x += axisX * m_mouseSpeed;
            m_mousePos.y += axisY * m_mouseSpeed;
            if (m_mousePos.x < -952) m_mousePos.x = -952;
            if (m_mousePos.x > 955) m_mousePos.x = 955;
            if (m_mousePos.y < -445) m_mousePos.y = -445;
            if (m_mousePos.y > 395) m_mousePos.y = 395;

            transform.localPosition = m_mousePos;
        }
    }

    private void TryToMagnetize()
    {
        // No snapping while an object is being carried, on keyboard input, or when something is
        // already under the cursor.
        if (Game.instance.placementGrid.IsCurrObjectExist() || MyInputManager.instance.currentInput == InputType.KEYBOARD || Game.instance.placementGrid.IsObjectUnderMouseExist()) return;

        Vector3 pos = Camera.main.ScreenToWorldPoint(mousePosition);
        pos.z = 0;
        // Bounds takes a size, so the search box spans 0.6 world units, 0.3 on each side of the
        // cursor.
        Bounds bounds = new Bounds(pos, new Vector3(m_magnetizeRadius, m_magnetizeRadius, 0.0f));
        GameObject btn = Game.instance.placementGrid.CheckIntersectionWithBounds(bounds);
        if (btn != null)
        {
            Vector3 centerPos = btn.transform.position;
            // The local-space centre of the grid object is half of sizeX and sizeY in cells at
            // 0.05 units per cell, with y negative; it is then transformed to world space.
            centerPos.x = btn.GetComponent<GridElement>().sizeX / 2 * 0.05f;
            centerPos.y = -btn.GetComponent<GridElement>().sizeY / 2 * 0.05f;

            centerPos = btn.transform.TransformPoint(centerPos);
            SetPosition(centerPos);
        }
    }

    public void IconShow(bool _val)
    {
        if (MyInputManager.instance.currentMenu == MenuType.TUTORIAL) return;

        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            m_mouseIcon.enabled = _val;
            if (Game.instance.placementGrid.IsCurrObjectExist())
            {
                m_mousePos.x = (Game.instance.placementGrid.GetCurrObjectScreenPos().x - Screen.width / 2) / MainCamera.GAME_SCALE_X;
                m_mousePos.y = (Game.instance.placementGrid.GetCurrObjectScreenPos().y - Screen.height / 2) / MainCamera.GAME_SCALE_X;
            }
        }
    }

    public void SetPosition(Vector3 _pos)
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(_pos);
        m_mousePos.x = (pos.x - Screen.width / 2) / MainCamera.GAME_SCALE_X;
        m_mousePos.y = (pos.y - Screen.height / 2) / MainCamera.GAME_SCALE_X;
        // During snapping the stop flag is already set, so this nested UpdatePosition does not try
        // to snap again.
        UpdatePosition();
        
    }

    public Vector3 mousePosition
    {
        // Example: with cursor x 100, scale 2 and screen width 1920, the screen x is 100*2+960 =
        // 1160.
        get { return new Vector3(m_mousePos.x * MainCamera.GAME_SCALE_X + Screen.width / 2, m_mousePos.y * MainCamera.GAME_SCALE_X + Screen.height / 2); }
    }

    public static ControllerMouse instance
    {
        get { return m_instance; }
    }
}
