/// <summary>
/// Dragon kinds: fire or frost.
/// </summary>
public enum DragonType
{
    FIRE,
    FROST
}
