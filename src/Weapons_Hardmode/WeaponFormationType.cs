/// <summary>
/// Formation shapes for HM_WeaponFormation; NONE turns the formation off.
/// </summary>
public enum WeaponFormationType
{
	NONE,
	TRIANGLE,
	CIRCLE
}
