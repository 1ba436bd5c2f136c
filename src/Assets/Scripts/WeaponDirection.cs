/// <summary>
/// Declares no named values; only its default, zero, exists without a cast.
/// </summary>
public enum WeaponDirection
{
}
