/// <summary>
/// Names for weapon type numbers; Barrel and attack_drone share the value 18.
/// </summary>
public enum WeaponType
{
    SAWS = 10,
    Barrel = 18,
    attack_drone = 18,
    ThrowableWeapon = 26,
    UNKNOWN = 50,
    NEW_BLADES = 56,
    jumping_balloon = 101
}
