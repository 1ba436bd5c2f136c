/// <summary>
/// Input device kinds: keyboard or gamepad.
/// </summary>
public enum InputType
{
    KEYBOARD,
    GAMEPAD
}
