/// <summary>
/// Spear kinds: SPEAR, PITCHFORK2 and PITCHFORK4.
/// </summary>
public enum SpearType
{
	SPEAR,
	PITCHFORK2,
	PITCHFORK4
}
