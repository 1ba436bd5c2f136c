/// <summary>
/// Two states with the values 0 (GAME) and 1 (MENU), in declaration order.
/// </summary>
public enum GAME_STATE
{
    GAME,
    MENU
}
