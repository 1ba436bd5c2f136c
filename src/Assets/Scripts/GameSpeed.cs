/// <summary>
/// Four speed steps with the values 0 to 3 in declaration order, DEFAULT being 2.
/// </summary>
public enum GameSpeed
{
	SLOW_0_25,
	SLOW_0_50,
	DEFAULT,
	FAST_2_00
}
