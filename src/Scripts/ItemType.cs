/// <summary>
/// Item type ids, each with its own explicit value.
/// </summary>
public enum ItemType
{
    items_minigun = 5,
    items_mace = 12,
    items_rocket = 15,
    items_firearm = 19,
    items_bloody_monster = 32
}
