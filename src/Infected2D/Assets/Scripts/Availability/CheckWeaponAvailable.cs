/*
 * Defines the game's weapon identifiers as an enum with fixed integer values, plus a component
 * that holds one of them, chosen per object in the Inspector.
 */
using UnityEngine;

public class CheckWeaponAvailable : MonoBehaviour {

    /// <summary>
    /// Every member has an explicit number, so reordering the list keeps each value; NONE sits at
    /// -1, outside the 0 to 38 run of the others.
    /// </summary>
    public enum WeaponType
    {
        NONE = -1,
        MINE = 0,
        SPRING = 1,
        SPRING_L = 2,
        SPRING_R = 3,
        CROSSBOW = 4,
        MINIGUN = 5,
        GUN = 6,
        GRAVITY = 7,
        TELEPORT = 8,
        AXE = 9,
        SAW = 10,
        BLOCK = 11,
        HOOK = 12,
        LIGHTNING = 13,
        FIREGUN = 14,
        ROCKET = 15,
        PERIODIC_FIRE = 16,
        STAKE = 17,
        BARREL = 18,
        SHOTGUN = 19,
        THUMBTACK = 20,
        WATER_POOL = 21,
        FIST = 22,
        DISCO = 23,
        SAWGUN = 24,
        DEATHRAY = 25,
        SPICKE = 26,
        BLACKHOLE = 27,
        LASER = 28,
        ZERO_GRAVITY = 29,
        GRANATOMET = 30,
        ACID = 31,
        MONSTRO = 32,
        ICEGUN = 33,
        MINI_LASER = 34,
        PERIODIC_SHOCK = 35,
        WALLS_WEAPONS = 36,
        PERIODIC_ACID = 37,
        PERIODIC_ICE = 38,
    }
    
    /// <summary>
    /// Unity serializes enums by number, so changing a member's value changes what already saved
    /// objects hold.
    /// </summary>
    [SerializeField]
    WeaponType m_type = WeaponType.NONE;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Check()
    {       
    }
}
