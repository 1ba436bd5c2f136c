/// <summary>
/// Four int constants, 0, 1, 2 and 4, named for which buttons are visible.
/// </summary>
public class GUIBaseButtons
{
    public const int VC_NONE = 0;
    public const int VC_ACHIEVEMENTS_ONLY = 1;
    public const int VC_BUTTONS_BUT_SETTINGS = 2;
    public const int VC_ALL = 4;
}
