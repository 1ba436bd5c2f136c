/*
 * Holds one skin's art as a component, set in the inspector: sprites for each body part in its
 * normal, ice, shock, bullet, blade, fire and acid looks, sprite lists for weapons and dungeon
 * traps, sprites for the "-ality" effects, and two colors. Callers pass a body part as an int.
 * Each part getter casts it to PartType and a switch picks the matching field, so the caller's
 * ints must match PartType's underlying values. Level getters then index the chosen list with
 * _lvl. Weapon getters pick one of two or three lists by id and return null for any other id.
 * Nothing is computed or cached, and every list handed out is the component's own instance except
 * the hay slice.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All data comes from serialized fields. The Header and Space attributes only lay out the
/// inspector and have no effect at runtime.
/// </summary>
public class Skin : MonoBehaviour
{
    /// <summary>
    /// Identifies which skin this component holds. It is exposed read-only through the type
    /// property.
    /// </summary>
    [SerializeField] SkinEnum m_type;

    [Space(20)]
    [Header("Skin")]
    [SerializeField] GameObject m_skin = default;

    [Header("Ice")]
    [SerializeField] Sprite m_headIce = default;

    [Space(10)]
    [SerializeField] Sprite m_bodyIce0 = default;
    [SerializeField] Sprite m_bodyIce1 = default;
    [SerializeField] Sprite m_bodyIce2 = default;

    [Space(10)]
    [SerializeField] Sprite m_handIceL0 = default;
    [SerializeField] Sprite m_handIceL1 = default;

    [Space(5)]
    [SerializeField] Sprite m_handIceR0 = default;
    [SerializeField] Sprite m_handIceR1 = default;

    [Space(10)]
    [SerializeField] Sprite m_legIceL0 = default;
    [SerializeField] Sprite m_legIceL1 = default;

    [Space(5)]
    [SerializeField] Sprite m_legIceR0 = default;
    [SerializeField] Sprite m_legIceR1 = default;

    [Header("ShockDecal")]
    [SerializeField] Sprite m_headShockDecal = default;

    [Space(10)]
    [SerializeField] Sprite m_bodyShockDecal = default;

    [Space(10)]
    [SerializeField] Sprite m_handShockDecalL0 = default;
    [SerializeField] Sprite m_handShockDecalL1 = default;

    [Space(5)]
    [SerializeField] Sprite m_handShockDecalR0 = default;
    [SerializeField] Sprite m_handShockDecalR1 = default;

    [Space(10)]
    [SerializeField] Sprite m_legShockDecalL0 = default;
    [SerializeField] Sprite m_legShockDecalL1 = default;

    [Space(5)]
    [SerializeField] Sprite m_legShockDecalR0 = default;
    [SerializeField] Sprite m_legShockDecalR1 = default;

    /// <summary>
    /// Sits under the ShockDecal header but is read only by GetStakealitySpikes, since headers only
    /// group fields in the inspector.
    /// </summary>
    [SerializeField] Sprite m_spikes = default;

    [Header("Spikality sprite")]
    [SerializeField] Sprite m_wordSprite = default;

    /// <summary>
    /// Returned by GetWheelalityBlood. The matching tint is m_wheelalityBloodColor.
    /// </summary>
    [SerializeField] Sprite m_wheelalityBlood = default;

    [Space(20)]
    [Header("MAIN SKIN")]
    [Header("Sprites")]
    [SerializeField] List<Sprite> m_head = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_body0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_body1 = new List<Sprite>();
    [SerializeField] List<Sprite> m_body2 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_handL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_handL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_handR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_handR1 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_legL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_legL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_legR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_legR1 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_emotions = new List<Sprite>();

    [Header("Shock")]
    [SerializeField] List<Sprite> m_headShock = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_bodyShock0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bodyShock1 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bodyShock2 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_handShockL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_handShockL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_handShockR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_handShockR1 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_legShockL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_legShockL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_legShockR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_legShockR1 = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Damages")]
    [Space(10)]
    [Header("Bullets")]
    [SerializeField] List<Sprite> m_bulletsHead = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_bulletsBody0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bulletsBody1 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bulletsBody2 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_bulletsHandL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bulletsHandL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_bulletsHandR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bulletsHandR1 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_bulletsLegL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bulletsLegL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_bulletsLegR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bulletsLegR1 = new List<Sprite>();

    [Space(10)]
    [Header("Blades")]
    [SerializeField] List<Sprite> m_bladesHead = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_bladesBody0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bladesBody1 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bladesBody2 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_bladesHandL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bladesHandL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_bladesHandR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bladesHandR1 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_bladesLegL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bladesLegL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_bladesLegR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_bladesLegR1 = new List<Sprite>();

    [Space(10)]

    [Header("--------------------------------------------------------------------------------")]
    [Header("Fire")]
    [SerializeField] List<Sprite> m_fireHead = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_fireBody0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_fireBody1 = new List<Sprite>();
    [SerializeField] List<Sprite> m_fireBody2 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_fireHandL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_fireHandL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_fireHandR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_fireHandR1 = new List<Sprite>();

    [Space(10)]
    [SerializeField] List<Sprite> m_fireLegL0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_fireLegL1 = new List<Sprite>();

    [Space(5)]
    [SerializeField] List<Sprite> m_fireLegR0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_fireLegR1 = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]

    [Space(20)]
    [SerializeField] Color m_bloodColor = new Color();

    [Header("--------------------------------------------------------------------------------")]
    [Header("WEAPON")]
    [Header("--------------------------------------------------------------------------------")]
    [Header("Spring sprites")]
    [SerializeField] List<Sprite> m_spring0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_spring1 = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Stake sprites")]
    [SerializeField] List<Sprite> m_stake0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_stake1 = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Spike sprites")]
    [SerializeField] List<Sprite> m_spike = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Axe sprites")]
    [SerializeField] List<Sprite> m_axe0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_axe1 = new List<Sprite>();
    [SerializeField] List<Sprite> m_axe2 = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Broken blade sprites")]
    [SerializeField] List<Sprite> m_brokenBlade = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Saw sprites")]
    [SerializeField] List<Sprite> m_saw0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_saw1 = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("DUNGEON")]
    [Header("--------------------------------------------------------------------------------")]
    [Header("Dungeon saw sprites")]
    [SerializeField] List<Sprite> m_sawDungeon = new List<Sprite>();
    [SerializeField] List<Sprite> m_sawDungeonBase = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Spear")]
    [SerializeField] List<Sprite> m_dungeonSpear = new List<Sprite>();

    /// <summary>
    /// Returned by GetDungeonPitchfork2Sprites and GetDungeonPitchfork4Sprites respectively.
    /// </summary>
    [SerializeField] List<Sprite> m_dungeonPitchfork2 = new List<Sprite>();
    [SerializeField] List<Sprite> m_dungeonPitchfork4 = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Wheel")]
    [SerializeField] List<Sprite> m_dungeonWheel = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Axe")]
    [SerializeField] List<Sprite> m_dungeonAxeBlade0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_dungeonAxeBlade1 = new List<Sprite>();
    [SerializeField] List<Sprite> m_dungeonAxeHandle0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_dungeonAxeHandle1 = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Guillotine")]
    [SerializeField] List<Sprite> m_dungeonGuillotineBase = new List<Sprite>();
    [SerializeField] List<Sprite> m_dungeonGuillotineBaseFront = new List<Sprite>();
    [SerializeField] List<Sprite> m_dungeonGuillotineBlade = new List<Sprite>();
    [SerializeField] List<Sprite> m_dungeonGuillotineWood = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Spring")]
    [SerializeField] List<Sprite> m_medieval_spring0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_medieval_spring1 = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Hay")]
    [SerializeField] List<Sprite> m_dungeonHay = new List<Sprite>();
    [SerializeField] List<Sprite> m_dungeonHayBase = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("Mace")]
    [SerializeField] List<Sprite> m_maceBase = new List<Sprite>();
    [SerializeField] List<Sprite> m_maceSpike = new List<Sprite>();

    [Header("--------------------------------------------------------------------------------")]
    [Header("FATALITY")]
    [Header("--------------------------------------------------------------------------------")]
    [Header("Maceality sprites")]
    [SerializeField] List<Sprite> m_macealityBlood = new List<Sprite>();

    [Header("Bladeality sprites")]
    [SerializeField] List<Sprite> m_bladealityFloorBlood = new List<Sprite>();
    [SerializeField] List<Sprite> m_bladealityBladeBlood = new List<Sprite>();

    [Header("Poisonality sprite")]
    [SerializeField] List<Sprite> m_poisonSpriteInAcidBody0 = new List<Sprite>();
    [SerializeField] List<Sprite> m_poisonSpriteInAcidBody1 = new List<Sprite>();
    [SerializeField] List<Sprite> m_poisonSpriteInAcidBody2 = new List<Sprite>();

    [Header("Laserality sprite")]
    [SerializeField] List<Sprite> m_laseralityParts = new List<Sprite>();

    [Header("Stakeality sprite")]
    [SerializeField] List<Sprite> m_stakealityParts = new List<Sprite>();

    [Header("Wheelality")]
    [SerializeField] Color m_wheelalityBloodColor = Color.white;

    public SkinEnum type => m_type;

    /// <summary>
    /// These properties return the serialized list instances themselves. Adding or removing entries
    /// through them changes the sprites GetSprite returns for this skin.
    /// </summary>
    public List<Sprite> head => m_head;
    public List<Sprite> body0 => m_body0;
    public List<Sprite> body1 => m_body1;
    public List<Sprite> body2 => m_body2;

    public List<Sprite> legL0 => m_legL0;
    public List<Sprite> legL1 => m_legL1;
    public List<Sprite> legR0 => m_legR0;
    public List<Sprite> legR1 => m_legR1;

    /// <summary>
    /// The arm names front the m_hand fields, so armL0 is the same list as m_handL0.
    /// </summary>
    public List<Sprite> armL0 => m_handL0;
    public List<Sprite> armL1 => m_handL1;
    public List<Sprite> armR0 => m_handR0;
    public List<Sprite> armR1 => m_handR1;

    /// <summary>
    /// The list is shared, not copied.
    /// </summary>
    public List<Sprite> emotions => m_emotions;

    /// <summary>
    /// Returns the struct by value, so callers cannot change the stored color through it.
    /// </summary>
    public Color bloodColor => m_bloodColor;

    #region public methods
    /// <summary>
    /// Returns null rather than throwing when the part has no case. That happens for any int
    /// outside the twelve handled PartType values, or when the matching field was left unassigned.
    /// </summary>
    public Sprite GetIce(int _partType)
    {
        // Casting an int to an enum never fails in C#, so out-of-range ints simply match no case
        // and reach the final return.
        switch ((PartType)_partType) {
            case PartType.Head: return m_headIce;

            case PartType.BodyUp: return m_bodyIce0;
            case PartType.Body: return m_bodyIce1;
            case PartType.BodyAss: return m_bodyIce2;

            case PartType.HandL0: return m_handIceL0;
            case PartType.HandL1: return m_handIceL1;

            case PartType.HandR0: return m_handIceR0;
            case PartType.HandR1: return m_handIceR1;

            case PartType.LegL0: return m_legIceL0;
            case PartType.LegL1: return m_legIceL1;

            case PartType.LegR0: return m_legIceR0;
            case PartType.LegR1: return m_legIceR1;
        }
        return null;
    }
    /// <summary>
    /// Covers ten parts. Body and BodyAss have no case and, like unknown ints, fall through to
    /// null.
    /// </summary>
    public Sprite GetShockDecal(int _partType)
    {

        switch ((PartType)_partType)
        {
            case PartType.Head: return m_headShockDecal;

            case PartType.BodyUp: return m_bodyShockDecal;

            case PartType.HandL0: return m_handShockDecalL0;
            case PartType.HandL1: return m_handShockDecalL1;

            case PartType.HandR0: return m_handShockDecalR0;
            case PartType.HandR1: return m_handShockDecalR1;

            case PartType.LegL0: return m_legShockDecalL0;
            case PartType.LegL1: return m_legShockDecalL1;

            case PartType.LegR0: return m_legShockDecalR0;
            case PartType.LegR1: return m_legShockDecalR1;
        }
        return null;
    }

    /// <summary>
    /// Picks the shock list for the part, then indexes it by _lvl. For example, part BodyAss with
    /// _lvl 1 returns m_bodyShock2[1].
    /// </summary>
    public Sprite GetShock(int _partType, int _lvl)
    {
        List<Sprite> sprites = null;

        switch ((PartType)_partType)
        {
            case PartType.Head: sprites = m_headShock; break;

            case PartType.BodyUp: sprites = m_bodyShock0; break;
            case PartType.Body: sprites = m_bodyShock1; break;
            case PartType.BodyAss: sprites = m_bodyShock2; break;

            case PartType.HandL0: sprites = m_handShockL0; break;
            case PartType.HandL1: sprites = m_handShockL1; break;

            case PartType.HandR0: sprites = m_handShockR0; break;
            case PartType.HandR1: sprites = m_handShockR1; break;

            case PartType.LegL0: sprites = m_legShockL0; break;
            case PartType.LegL1: sprites = m_legShockL1; break;

            case PartType.LegR0: sprites = m_legShockR0; break;
            case PartType.LegR1: sprites = m_legShockR1; break;
        }

        // If the part matched no case, sprites is still null and this throws
        // NullReferenceException. A _lvl that is negative or at least the list count throws
        // ArgumentOutOfRangeException.
        return sprites[_lvl];
    }


    /// <summary>
    /// Same switch shape as GetShock, but it reads through the public properties. The result
    /// matches indexing the m_ fields directly.
    /// </summary>
    public Sprite GetSprite(int _partType, int _lvl)
    {
        List<Sprite> sprites = null;

        switch ((PartType)_partType)
        {
            // For example, part HandR1 with _lvl 2 resolves to armR1, which is m_handR1, and
            // returns its third sprite.
            case PartType.Head: sprites = head; break;

            case PartType.BodyUp: sprites = body0; break;
            case PartType.Body: sprites = body1; break;
            case PartType.BodyAss: sprites = body2; break;

            case PartType.HandL0: sprites = armL0; break;
            case PartType.HandL1: sprites = armL1; break;

            case PartType.HandR0: sprites = armR0; break;
            case PartType.HandR1: sprites = armR1; break;

            case PartType.LegL0: sprites = legL0; break;
            case PartType.LegL1: sprites = legL1; break;

            case PartType.LegR0: sprites = legR0; break;
            case PartType.LegR1: sprites = legR1; break;
        }

        // There is no fallback here. An unmatched part or out-of-range level throws rather than
        // returning null.
        return sprites[_lvl];
    }


    /// <summary>
    /// Same lookup rules as GetSprite, using the bullet lists.
    /// </summary>
    public Sprite GetBulletSprite(int _partType, int _lvl)
    {
        List<Sprite> sprites = null;

        switch ((PartType)_partType)
        {
            case PartType.Head: sprites = m_bulletsHead; break;

            case PartType.BodyUp: sprites = m_bulletsBody0; break;
            case PartType.Body: sprites = m_bulletsBody1; break;
            case PartType.BodyAss: sprites = m_bulletsBody2; break;

            case PartType.HandL0: sprites = m_bulletsHandL0; break;
            case PartType.HandL1: sprites = m_bulletsHandL1; break;

            case PartType.HandR0: sprites = m_bulletsHandR0; break;
            case PartType.HandR1: sprites = m_bulletsHandR1; break;

            case PartType.LegL0: sprites = m_bulletsLegL0; break;
            case PartType.LegL1: sprites = m_bulletsLegL1; break;

            case PartType.LegR0: sprites = m_bulletsLegR0; break;
            case PartType.LegR1: sprites = m_bulletsLegR1; break;
        }

        // This throws on an unmatched part or a bad _lvl, just as GetSprite does.
        return sprites[_lvl];
    }


    /// <summary>
    /// Same lookup rules as GetSprite, using the blade lists.
    /// </summary>
    public Sprite GetBladeSprite(int _partType, int _lvl)
    {
        List<Sprite> sprites = null;

        switch ((PartType)_partType)
        {
            case PartType.Head: sprites = m_bladesHead; break;

            case PartType.BodyUp: sprites = m_bladesBody0; break;
            case PartType.Body: sprites = m_bladesBody1; break;
            case PartType.BodyAss: sprites = m_bladesBody2; break;

            case PartType.HandL0: sprites = m_bladesHandL0; break;
            case PartType.HandL1: sprites = m_bladesHandL1; break;

            case PartType.HandR0: sprites = m_bladesHandR0; break;
            case PartType.HandR1: sprites = m_bladesHandR1; break;

            case PartType.LegL0: sprites = m_bladesLegL0; break;
            case PartType.LegL1: sprites = m_bladesLegL1; break;

            case PartType.LegR0: sprites = m_bladesLegR0; break;
            case PartType.LegR1: sprites = m_bladesLegR1; break;
        }

        return sprites[_lvl];
    }


    /// <summary>
    /// Same lookup rules as GetSprite, using the fire lists.
    /// </summary>
    public Sprite GetFireSprite(int _partType, int _lvl)
    {
        List<Sprite> sprites = null;

        switch ((PartType)_partType)
        {
            case PartType.Head: sprites = m_fireHead; break;

            case PartType.BodyUp: sprites = m_fireBody0; break;
            case PartType.Body: sprites = m_fireBody1; break;
            case PartType.BodyAss: sprites = m_fireBody2; break;

            case PartType.HandL0: sprites = m_fireHandL0; break;
            case PartType.HandL1: sprites = m_fireHandL1; break;

            case PartType.HandR0: sprites = m_fireHandR0; break;
            case PartType.HandR1: sprites = m_fireHandR1; break;

            case PartType.LegL0: sprites = m_fireLegL0; break;
            case PartType.LegL1: sprites = m_fireLegL1; break;

            case PartType.LegR0: sprites = m_fireLegR0; break;
            case PartType.LegR1: sprites = m_fireLegR1; break;
        }

        return sprites[_lvl];
    }

    /// <summary>
    /// Only BodyUp, Body and BodyAss are mapped. Any other part leaves sprites null, so the
    /// indexing below throws.
    /// </summary>
    public Sprite GetAcidSprite(int _partType, int _lvl)
    {
        List<Sprite> sprites = null;

        switch ((PartType)_partType)
        {
            case PartType.BodyUp: sprites = m_poisonSpriteInAcidBody0; break;
            case PartType.Body: sprites = m_poisonSpriteInAcidBody1; break;
            case PartType.BodyAss: sprites = m_poisonSpriteInAcidBody2; break;
        }

        // For example, part Body with _lvl 0 returns m_poisonSpriteInAcidBody1[0].
        return sprites[_lvl];
    }

    /// <summary>
    /// For example, isMedieval true with _id 1 returns m_medieval_spring1. Any _id other than 0 or
    /// 1 leaves sprites null, and null is returned, not thrown.
    /// </summary>
    public List<Sprite> GetSpringSprites(bool isMedieval, int _id)
    {
        List<Sprite> sprites = null;

        if (_id == 0)
        {
            if (!isMedieval)
            {
                sprites = m_spring0;
            }
            else
            {
                sprites = m_medieval_spring0;
            }
        }
        // The two ifs test different values of _id, so at most one of them assigns.
        if (_id == 1)
        {
            if (!isMedieval)
            {
                sprites = m_spring1;
            }
            else
            {
                sprites = m_medieval_spring1;
            }
        }
        // The returned list is the stored instance, so changes to it persist on the skin.
        return sprites;
    }

    /// <summary>
    /// Ids 0 and 1 select a list. Any other id returns null.
    /// </summary>
    public List<Sprite> GetStakeSprites(int _id)
    {
        List<Sprite> sprites = null;

        if (_id == 0)
        {
            sprites = m_stake0;
        }
        if (_id == 1)
        {
            sprites = m_stake1;
        }
        return sprites;
    }

    /// <summary>
    /// Ids 0 and 1 select a list. Any other id returns null.
    /// </summary>
    public List<Sprite> GetSawSprites(int _id)
    {
        List<Sprite> sprites = null;

        if (_id == 0)
        {
            sprites = m_saw0;
        }
        if (_id == 1)
        {
            sprites = m_saw1;
        }
        return sprites;
    }

    /// <summary>
    /// Returns the stored list without copying.
    /// </summary>
    public List<Sprite> GetDungeonSawSprites()
    {
        return m_sawDungeon;
    }

    public List<Sprite> GetDungeonSawBaseSprites()
    {
        return m_sawDungeonBase;
    }

    /// <summary>
    /// Returns the stored list without copying.
    /// </summary>
    public List<Sprite> GetDungeonSpearSprites()
    {
        return m_dungeonSpear;
    }

    public List<Sprite> GetDungeonPitchfork2Sprites()
    {
        return m_dungeonPitchfork2;
    }

    public List<Sprite> GetDungeonPitchfork4Sprites()
    {
        return m_dungeonPitchfork4;
    }

    /// <summary>
    /// Returns the stored list without copying.
    /// </summary>
    public List<Sprite> GetDungeonWheelSprites()
    {
        return m_dungeonWheel;
    }

    /// <summary>
    /// Blade 0 and 1 and handle 0 and 1 are read by four separate getters, not by an id.
    /// </summary>
    public List<Sprite> GetDungeonAxeBlade0Sprites()
    {
        return m_dungeonAxeBlade0;
    }
    public List<Sprite> GetDungeonAxeBlade1Sprites()
    {
        return m_dungeonAxeBlade1;
    }
    public List<Sprite> GetDungeonAxeHandle0Sprites()
    {
        return m_dungeonAxeHandle0;
    }
    public List<Sprite> GetDungeonAxeHandle1Sprites()
    {
        return m_dungeonAxeHandle1;
    }

    /// <summary>
    /// Returns the stored list without copying.
    /// </summary>
    public List<Sprite> GetDungeonGuillotineBaseSprites()
    {
        return m_dungeonGuillotineBase;
    }

    public List<Sprite> GetDungeonGuillotineBaseSpritesFront()
    {
        return m_dungeonGuillotineBaseFront;
    }

    public List<Sprite> GetDungeonGuillotineBladeSprites()
    {
        return m_dungeonGuillotineBlade;
    }
    public List<Sprite> GetDungeonGuillotineWoodSprites()
    {
        return m_dungeonGuillotineWood;
    }

    /// <summary>
    /// Returns a new list holding three sprites starting at index * 3. For example, index 2 returns
    /// elements 6, 7 and 8.
    /// </summary>
    public List<Sprite> GetDungeonHaySprites(int index)
    {
        // List.GetRange throws ArgumentOutOfRangeException for a negative index. It throws
        // ArgumentException when fewer than three elements remain from the start position.
        return m_dungeonHay.GetRange(index * 3, 3);
    }

    /// <summary>
    /// Returns the whole base list, which is not split into groups of three.
    /// </summary>
    public List<Sprite> GetDungeonHayBaseSprites()
    {
        return m_dungeonHayBase;
    }

    /// <summary>
    /// Three ids are valid. Each if tests a different value, so at most one assigns, and an id
    /// outside 0 to 2 returns null.
    /// </summary>
    public List<Sprite> GetAxeSprites(int _id)
    {
        List<Sprite> sprites = null;

        if (_id == 0)
        {
            sprites = m_axe0;
        }
        if (_id == 1)
        {
            sprites = m_axe1;
        }
        if (_id == 2)
        {
            sprites = m_axe2;
        }
        return sprites;
    }

    /// <summary>
    /// Returns the stored list without copying.
    /// </summary>
    public List<Sprite> GetBrokenBladeSprites()
    {
        return m_brokenBlade;
    }

    public List<Sprite> GetSpikeSprites()
    {
        return m_spike;
    }

    /// <summary>
    /// The base and spike lists are kept apart, so each getter returns only its own list.
    /// </summary>
    public List<Sprite> GetMaceBaseSprites()
    {
        return m_maceBase;
    }

    public List<Sprite> GetMaceSpikeSprites()
    {
        return m_maceSpike;
    }

    /// <summary>
    /// Returns the stored list without copying.
    /// </summary>
    public List<Sprite> GetMacealityBlood()
    {
        return m_macealityBlood;
    }

    public List<Sprite> GetBladealityFloorBlood()
    {
        return m_bladealityFloorBlood;
    }

    public List<Sprite> GetBladealityBladeBlood()
    {
        return m_bladealityBladeBlood;
    }


    /// <summary>
    /// Returns the stored list without copying.
    /// </summary>
    public List<Sprite> GetLaseralityParts()
    {
        return m_laseralityParts;
    }

    public List<Sprite> GetStakealityParts()
    {
        return m_stakealityParts;
    }


    /// <summary>
    /// Returns m_spikes, which is assigned under the ShockDecal header in the inspector.
    /// </summary>
    public Sprite GetStakealitySpikes()
    {
        return m_spikes;
    }

    /// <summary>
    /// Returns null if m_wordSprite was never assigned.
    /// </summary>
    public Sprite GetSpikalityWord()
    {
        return m_wordSprite;
    }

    public Sprite GetWheelalityBlood()
    {
        return m_wheelalityBlood;
    }

    /// <summary>
    /// Returns white unless the inspector changed m_wheelalityBloodColor.
    /// </summary>
    public Color GetWheelalityBloodColor()
    {
        return m_wheelalityBloodColor;
    }

    /// <summary>
    /// Returns the object assigned to m_skin, or null if none was set.
    /// </summary>
    public GameObject skin => m_skin;
    #endregion

}
