/// <summary>
/// Goblin states, from running and jumping through attacking to swimming.
/// </summary>
public enum GoblinState
{
    RUN,
    JUMP,
    FALL_DOWN,
    FLY_TO_ATTACK,
    ATTACK,
    CHANGE_ANGLE,
    SWIM_UP,
    SWIM_DOWN
}
