/*
 * Static wrapper over Unity's legacy Input for a gamepad. The left stick reads the stock
 * "Horizontal" and "Vertical" axes, every other axis is read under a name prefixed with
 * "xbox_win_", and buttons are read as key codes counted from a fixed base.
 */
using UnityEngine;

public class Controller
{
    private const string WIN = "win_";
    private const string MAC = "mac_";
    private const string LIN = "lin_";
    private const string XBOX = "xbox_";
    private const string DS = "ds_";

    public const float STICK_RESET_VAL = 0.85f;
    public const float STICK_PRESS_VAL = 0.90f;

    // Controls
    public const string LEFT_STICK_X = "Horizontal";
    public const string LEFT_STICK_Y = "Vertical";
    public const string RIGHT_STICK_X = "RightStickX";
    public const string RIGHT_STICK_Y = "RightStickY";
    public const string TRIGGER_LEFT = "LeftTrigger";
    public const string TRIGGER_RIGHT = "RightTrigger";
    public const string D_PAD_X = "D-PadX";
    public const string D_PAD_Y = "D-PadY";

    // Bumpers
    public const int BUMPER_LEFT = 4;
    public const int BUMPER_RIGHT = 5;

    // Buttons
    public const int BUTTON_A = 0;
    public const int BUTTON_B = 1;
    public const int BUTTON_X = 2;
    public const int BUTTON_Y = 3;
    public const int BUTTON_BACK = 6;
    public const int BUTTON_START = 7;
    public const int LEFT_STICK_CLICK = 8;
    public const int RIGHT_STICK_CLICK = 9;

    public static float GetAxis(string _type)
    {
        if (_type == LEFT_STICK_X || _type == LEFT_STICK_Y)
            return Input.GetAxis(_type);
        // Example: RIGHT_STICK_X is read from the axis "xbox_win_RightStickX", so that axis must
        // exist in the input settings.
        return Input.GetAxis(XBOX + WIN + _type);
    }

    public static bool IsAnyAxisActive()
    {
        // True as soon as any of the eight axes reads non-zero, so even slight stick drift counts
        // as active.
        if (GetAxis(LEFT_STICK_X) != 0 ||
            GetAxis(LEFT_STICK_Y) != 0 ||
            GetAxis(RIGHT_STICK_X) != 0 ||
            GetAxis(RIGHT_STICK_Y) != 0 ||
            GetAxis(TRIGGER_LEFT) != 0 ||
            GetAxis(TRIGGER_RIGHT) != 0 ||
            GetAxis(D_PAD_X) != 0 ||
            GetAxis(D_PAD_Y) != 0)
            return true;
        return false;
    }

    public static bool GetButton(int _button)
    {
        int xbox = 330;
        // The button index is added to 330 and cast to KeyCode, so BUMPER_LEFT (4) checks key code
        // 334. Returns true on every frame the button is held.
        return Input.GetKey((KeyCode)(xbox + _button));
    }
}
