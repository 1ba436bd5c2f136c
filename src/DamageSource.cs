/// <summary>
/// Damage source ids; HM_DISPLAY, with value 24, is the only name.
/// </summary>
public enum DamageSource
{
	HM_DISPLAY = 24
}
