/// <summary>
/// Four skins with the values 0 to 3 in declaration order, Dummy being 0.
/// </summary>
public enum SkinEnum
{
    Dummy,
    LogSkin,
    Robot,
    Zombi
}
