using UnityEngine;

// The Steam Workshop of shared rooms (GameSave.ShareRoom, LoadRoomGUI's cloud list). It works through Steam only:
// while MySteamManager isn't initialised nothing is uploaded and no room is counted.
public class SteamWorkshop : MonoBehaviour
{
	public static SteamWorkshop singleton;

	public int loadedRooms = 0;
	public int totalRooms = 0;

	void Awake()
	{
		singleton = this;
	}

	public void SaveToWorkshop(string _fileName, string _fileData, string _title, string _description)
	{
		if (!MySteamManager.Initialized)
			return;
	}
}
