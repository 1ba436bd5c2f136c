/// <summary>
/// Gives the enemies' layer number a name, as one integer constant.
/// </summary>
public class CollisiongLayer
{
	public const int Enemies = 8;
}
