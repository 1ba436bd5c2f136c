/// <summary>
/// Interface with no members; implementing it only tags a type.
/// </summary>
public interface GravityChanger
{
}
