/*
 * Serializable save data for one room: its name, placed objects, weapon levels and mode flags.
 */
using System.Collections.Generic;

[System.Serializable]
public class RoomData
{
    public string m_roomName = string.Empty;
    public List<ObjectType> m_objects = new List<ObjectType>();

    public List<int> m_weaponsLevels = new List<int>();

    public int m_saveVersion = 2;

    public bool m_isSandMode = false;
    public bool m_isDungeonMode = false;
    public bool m_isLabSandMode = false;
    public bool m_isHandRoom = false;

    public void SetupUpgrades(int[] ugrades)
    {
        m_weaponsLevels.Clear();

        // Copies exactly the first 77 entries, replacing previous levels; a shorter array throws
        // IndexOutOfRangeException.
        for (int i = 0; i < 77; ++i)
        {
            m_weaponsLevels.Add(ugrades[i]);
        }
    }
}
