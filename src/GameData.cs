/*
 * Serializable state container with no methods: lists of placed objects per mode, upgrade levels,
 * currency balances, damage, time and movement records, tutorial progress counters, unlock flags,
 * cosmetics and achievement flags.
 */
using System.Collections.Generic;

using UnityEngine;


[System.Serializable]
public class GameData
{
    /// <summary>
    /// Kept as four separate ObjectType lists, each storing position, scale, rotation, type,
    /// placement type and rotation speed per object.
    /// </summary>
    public List<ObjectType> m_objects = new List<ObjectType>();
    public List<ObjectType> m_objectsSandbox = new List<ObjectType>();
    public List<ObjectType> m_objectsDestroer = new List<ObjectType>();
    public List<ObjectType> m_objectsDungeon = new List<ObjectType>();
    public List<int> m_upgrades = new List<int>();

    public int m_euros;
    /// <summary>
    /// New instances start with 75 in each dollar balance (also m_dollarsDungeon, m_dollarsHand and
    /// m_dollarsMaster), while the euro balances start at 0.
    /// </summary>
    public int m_dollars = 75;

    public int m_eurosDungeon;
    public int m_dollarsDungeon = 75;

    public int m_damageRecord;

    public bool m_cartoonShown;
    public int m_tutorialProgress;
    public int m_armoryTutorialProgress;

    public int m_version;
    public bool m_labDummyDestroyed;
    public bool m_dungenDummyDestroyed;
    public bool m_sandboxOpened;
    public bool m_sandboxAvaible;
    public bool m_desertAvaible;
    public int m_currentSkin;
    public int m_currentHat;

    /// <summary>
    /// Array lengths are fixed at creation: 305 flags here, 77 entries for m_openedWeaponsStory and
    /// m_fatalitiesCount, and 71 for m_completedSteamAchievements; 77 is also the count
    /// RoomData.SetupUpgrades copies.
    /// </summary>
    public bool[] m_completedAchievements = new bool[305];

    public bool[] m_openedWeaponsStory = new bool[77];

    /// <summary>
    /// Starts at -1 rather than 0, and m_desertFirstStart starts true, so fresh data differs from
    /// all-default values.
    /// </summary>
    public int m_showRatingAfterStops = -1;
    public bool m_desertFirstStart = true;

    // time records
    public float m_topRecord;
    public float m_leftRecord;
    public float m_rightRecord;

    // other records
    public int m_clockwiseRecord;
    public int m_counterClockwiseRecord;
    public float m_distanceTraveledRecord;
    public float m_maxSpeedRecord;
    public float m_flightTimeRecord;

    public bool m_mobileFullVersionBought;

    public int m_appRatingShown;

    public bool m_testBool123;
    public bool m_viralShown;

    public bool m_handModeFormationsOpened;
    public bool m_handModeWaterOpened;

    public bool[] m_completedSteamAchievements = new bool[71];

    public int m_damageRecordStory;
    public int m_damageRecordSandbox;
    public int[] m_fatalitiesCount = new int[77];

    // for multi mode
    public int m_damageRecordDungeon;
    public int m_damageRecordHand;
    public int m_damageRecordMaster;
    public int m_dollarsHand = 75;
    public int m_dollarsMaster = 75;
    public List<int> m_openedWeaponsHand = new List<int>();
    public List<int> m_openSkins = new List<int>();
    public List<int> m_openHats = new List<int>();

    // reseting the dungeon mode tutorial for folks with saves from before implementing the tutorial
    public bool m_dungeonTutorialReseted = false;

    public bool m_additionalUpgradesNotification;

    public bool m_gifMenuShown;

    // box destroyed
    public bool m_box1Destroyed;
    public bool m_box2Destroyed;
    public bool m_box3Destroyed;
    public bool m_box4Destroyed;
}
