/// <summary>
/// Holds only integer constants named WFT_, from WFT_GATE (36) to WFT_SPEAR (70), with no state or
/// behaviour.
/// </summary>
public class GameState
{
	public const int WFT_GATE = 36;
	public const int WFT_WHEEL = 42;
	public const int WFT_PENDULUM = 43;
	public const int WFT_FIRE_PROJECTILE = 46;
	public const int WFT_SUMMON_ORB = 50;
	public const int WFT_FIRE_SPINNER = 54;
	public const int WFT_ICEWAVE_GUN = 55;
	public const int WFT_TELEPORT_GUN = 63;
	public const int WFT_STICKY_TRAP = 64;
	public const int WFT_RAPIER = 66;
	public const int WFT_SPEAR = 70;
}
