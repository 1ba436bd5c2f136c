using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class GameSave : MonoBehaviour
{
	private static GameData m_gameData = new GameData();
	public static bool IN_LOAD_GAME = false;

	private static bool m_brokenAchievementsUnlocked = false;

	public const int A_BEGINNING = 0;
	public const int A_FIRST_ACHIEVEMENT = 1;
	public const int A_HALF = 2;
	public const int A_ALL_ACHIEVEMENTS = 3;
	public const int A_TUTORIAL_COMPLETED = 4;
	public const int A_BULETALITY = 5;
	public const int A_Plasmality = 6;
	public const int A_Bladeality = 7;
	public const int A_Sawality = 8;
	public const int A_Portality = 9;
	public const int A_Fireality = 10;
	public const int A_Rocketality = 11;
	public const int A_Blackholeality = 12;
	public const int A_Bombality = 13;
	public const int A_Lightningality = 14;
	public const int A_Gravitality = 15;
	public const int A_Maceality = 16;
	public const int A_Shurikenality = 17;
	public const int A_Piranhality = 18;
	public const int A_Shotgunality = 19;
	public const int A_Discality = 20;
	public const int A_Laserality = 21;
	public const int A_Fatality = 22;
	public const int A_Stakeality = 23;
	public const int A_Poisonality = 24;
	public const int A_Spikeality = 25;
	public const int A_Monstrality = 26;
	public const int A_Frozenality = 27;
	public const int A_Grenadality = 28;
	public const int A_Wallality = 29;
	public const int A_dummy = 30;

	public const int A_D20000 = 31;
	public const int A_D30000 = 32;
	public const int A_boss = 33;
	public const int A_Springality = 34;
	public const int A_Crossbowality = 35;
	public const int A_Minality = 36;
	public const int A_Left = 37;
	public const int A_Right = 38;
	public const int A_Top = 39;
	public const int A_birdHit = 40;
	public const int A_Moon = 41;
	public const int A_Wheelality = 42;
	public const int A_Pitchforkality = 43;
	public const int A_Spiderality = 44;
	public const int A_Fishality = 45;
	public const int A_Minigunality = 46;
	public const int A_Hayality = 47;
	public const int A_Goblinality = 48;
	public const int A_Magicality = 49;
	public const int A_Dragonality = 50;
	public const int A_Sheepality = 51;
	public const int A_Electricality = 52;
	public const int A_M_Bombality = 53;
	public const int A_Axeality = 54;
	public const int A_Secretality = 55;
	public const int A_Guillotinality = 56;
	public const int A_M_HALF = 57;
	public const int A_DUNGEON_COMPLETE = 58;
	public const int A_M_CROSSBOWALITY = 59;
	public const int A_M_SPRINGALITY = 60;
	public const int A_M_MACEALITY = 61;
	public const int A_M_SAWALITY = 62;

	public const int HM_All = 63;
	public const int HM_Coldweaponality = 64;
	public const int HM_Firegunality = 65;
	public const int HM_Explosionality = 66;
	public const int HM_Elementality = 67;
	public const int HM_Funality = 68;
	public const int HALF_ARMORY = 69;
	public const int ARMORY_COMPLETE = 70;
	public const int TOTAL_STEAM_ACHIEVEMENTS = 71;

	private static int m_counter = 0;
	
	private static bool m_canSkipCartoon = false;
	private static bool m_inExitLoadGame = false;

	public const int TUTORIAL_0 = 0;
	public const int TUTORIAL_1 = 1;
	public const int TUTORIAL_2 = 2;
	public const int TUTORIAL_3 = 3;
	public const int TUTORIAL_4 = 4;
	public const int TUTORIAL_5 = 5;
	public const int TUTORIAL_6 = 6;
	public const int TUTORIAL_7 = 7;
	public const int TUTORIAL_8 = 8;

	private static bool[] m_completedAchievements = new bool[305];
	private static int tmpOut = 0;
	private static int labAch = 0;
	private static int armoryAch = 0;
	
	private static bool ok = false;

	void Awake()
	{
		DontDestroyOnLoad (this);
		m_gameData = new GameData();

		Load();
	}

	void Update()
	{
		if (m_inExitLoadGame)
		{
			if (m_counter >= 2)
			{
				m_inExitLoadGame = false;
				IN_LOAD_GAME = false;
			}

			m_counter++;
		}
	}

	public static void ClearStoryObjects()
	{
		m_gameData.m_objects.Clear ();
	}

	public static void ClearStoryWeapons()
	{
		m_gameData.m_openedWeaponsStory = new bool[77];
	}

	public static void SaveBoughtFullVersion()
	{
		m_gameData.m_mobileFullVersionBought = true;
		Save ();
	}

	public static bool GetBoughtFullVersion()
	{
		if (m_gameData != null)
			return m_gameData.m_mobileFullVersionBought;
		return false;
	}

	public static int GetUpgrade(int weaponId)
	{
		return m_gameData.m_upgrades[weaponId];
	}

	public static void Save(bool saveObjects = false)
	{
		if (!GameMode.GetInSandbox ()) {
			m_gameData.m_completedAchievements = m_completedAchievements;
			if (GameMode.GetGameMode () == GameMode.M_LAB_STORY) {
				m_gameData.m_euros = PlayerMoney.GetEuros ();
				m_gameData.m_dollars = PlayerMoney.GetDollars ();
			} else if (GameMode.GetGameMode () == GameMode.M_DUNGEON) {
				m_gameData.m_eurosDungeon = PlayerMoney.GetEuros ();
				m_gameData.m_dollarsDungeon = PlayerMoney.GetDollars ();
			}
		}

		if (saveObjects && GameObject.Find("PlacementGrid")) {
			PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
            if (GameMode.GetGameMode() == GameMode.M_MASTER) {
                SaveRoom(GetMasterRoomFileName(), placementGrid.GetObjects(), true);
            } else if (GameMode.GetGameMode () == GameMode.M_HAND) {
				SaveRoom (GetHandRoomFileName (), placementGrid.GetObjects (), true);
			} else if (GameMode.GetGameMode () == GameMode.M_DUNGEON) {
				SaveRoom (GetDungeonRoomFileName (), placementGrid.GetObjects (), true);
			}	else if (GameMode.GetGameMode () == GameMode.M_LAB_STORY) {
				SaveRoom (GetLabRoomFileName (), placementGrid.GetObjects (), true);
			} else if (GameMode.GetGameMode () == GameMode.M_SANDBOX) {
				SaveRoom (GetSandboxRoomFileName (), placementGrid.GetObjects (), true);
			} else if (GameMode.GetGameMode () == GameMode.M_DESERT) {
				SaveRoom (GetDesertRoomFileName (), placementGrid.GetObjects (), true);
			}
		}

		m_gameData.m_version++;

		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open (Application.persistentDataPath + SaveName, FileMode.OpenOrCreate);
		bf.Serialize (file, gameData);
		file.Close ();
	}

	const string RELEASE_SAVE_NAME = "/gameSave0182.gd";

	const string SaveName = RELEASE_SAVE_NAME;

	const string STEAM_CLOUD_FILE_NAME = "HAPPY_ROOM_ACHIEVEMENTS_SAVE_1.02";

	const string SUB_ROOM_FILE_EXT = ".subroom";
	const string DESERT_SUB_ROOM_FILE_EXT = ".dsubroom";
	const string DUNGEON_SUB_ROOM_FILE_EXT = ".usubroom";
	const string LAB_SANDBOX_SUB_ROOM_FILE_EXT = ".ssubroom";
    const string HAND_ROOM_SUB_FILE_EXT = ".hsubroom";

	const string ROOM_FILE_EXT = ".room";
	const string DESERT_ROOM_FILE_EXT = ".droom";
	const string DUNGEON_ROOM_FILE_EXT = ".uroom";
	const string LAB_SANDBOX_ROOM_FILE_EXT = ".sroom";
    const string HAND_ROOM_FILE_EXT = ".hroom";

	const string DUNGEON_SAVE_FILE_EXT = ".usvroom";
	const string LAB_STORY_SAVE_FILE_EXT = ".svroom";
	const string DESERT_SAVE_FILE_EXT = ".dsvroom";
	const string LAB_SANDBOX_SAVE_FILE_EXT = ".ssvroom";
    const string HAND_SAVE_FILE_EXT = ".hsvroom";
    const string MASTER_SAVE_FILE_EXT = ".msvroom";

    public const int ROOM_DATA_SAVE_VERSION_1 = 1;
	public const int ROOM_DATA_SAVE_VERSION_2 = 2;

	public static void Load()
	{
		Debug.Log("GameSave.Load()");
		
		var isOk = false;

		if (File.Exists (Application.persistentDataPath + SaveName)) {
			IN_LOAD_GAME = true;

			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (Application.persistentDataPath + SaveName, FileMode.Open);
			m_gameData = bf.Deserialize (file) as GameData;
			file.Close ();

			if (m_gameData.m_damageRecordSandbox > 50000.16f) {
				m_gameData.m_damageRecordSandbox = 50000;
			}

			if (m_gameData.m_showRatingAfterStops == 0)
				m_gameData.m_showRatingAfterStops = -1;

            if (m_gameData.m_tutorialProgress == GameSave.TUTORIAL_4) {
				m_gameData.m_tutorialProgress = GameSave.TUTORIAL_3;
			}
            
			bool[] tmpOpenedWeaponsStory = new bool[77];
			if (m_gameData.m_openedWeaponsStory == null) {
				m_gameData.m_openedWeaponsStory = new bool[77];
				m_gameData.m_damageRecordStory = m_gameData.m_damageRecord;
			}
			if (m_gameData.m_fatalitiesCount == null) {
				m_gameData.m_fatalitiesCount = new int[77];
			}

			if (m_gameData.m_openSkins == null) {
				m_gameData.m_openSkins = new List<int> ();
			}
            if (m_gameData.m_openHats == null)
            {
                m_gameData.m_openHats = new List<int>();
            }
            if (m_gameData.m_openedWeaponsHand == null) {
                m_gameData.m_openedWeaponsHand = new List<int>();
            }

            for(int i = 0; i < tmpOpenedWeaponsStory.Length; i++) {
				if(i < m_gameData.m_openedWeaponsStory.Length) {
					tmpOpenedWeaponsStory[i] = m_gameData.m_openedWeaponsStory[i];
				} else {
					tmpOpenedWeaponsStory[i] = false;
				}
			}
			m_gameData.m_openedWeaponsStory = tmpOpenedWeaponsStory;

			List<int> tmpUpgrades = new List<int> ();
			for (int i = 0; i < 77; i++) {
				if (i < m_gameData.m_upgrades.Count) {
					tmpUpgrades.Add (m_gameData.m_upgrades [i]);
				} else {
					tmpUpgrades.Add (0);
				}
			}
			m_gameData.m_upgrades = tmpUpgrades;

			if (m_gameData.m_objectsDungeon == null) {
				m_gameData.m_dollarsDungeon = 75;
				m_gameData.m_objectsDungeon = new List<ObjectType> ();
			}

			int[] tmpFatalitiesCount = new int[77];
			for(int i = 0; i < tmpFatalitiesCount.Length; i++) {
				if(i < m_gameData.m_fatalitiesCount.Length) {
					tmpFatalitiesCount[i] = m_gameData.m_fatalitiesCount[i];
				} else {
					tmpFatalitiesCount[i] = 0; 
				}
			}
			m_gameData.m_fatalitiesCount = tmpFatalitiesCount;

				for (int i = 0; i < m_completedAchievements.Length; i++) {
					if(i < m_gameData.m_completedAchievements.Length) {
						m_completedAchievements [i] = m_gameData.m_completedAchievements [i];
					} else {
						m_completedAchievements [i] = false;
					}
				}

			m_inExitLoadGame = true;
			m_counter = 0;
			isOk = true;

			if (m_gameData.m_damageRecordStory > ARMORY_COMPLETE && !m_brokenAchievementsUnlocked) {
				m_brokenAchievementsUnlocked = true;

				OpenSteamAchievement (GameSave.A_BEGINNING, 0, 0, true, true);
				OpenSteamAchievement (GameSave.A_FIRST_ACHIEVEMENT, 0, 0, true, true);
				OpenSteamAchievement (GameSave.A_TUTORIAL_COMPLETED, 0, 0, true, false);
			}
		}

		if (!m_gameData.m_openSkins.Contains(1)) {
			m_gameData.m_openSkins.Add (1);
		}
		if (!m_gameData.m_openSkins.Contains(0)) {
			m_gameData.m_openSkins.Add (0);
		}
		if (!m_gameData.m_openSkins.Contains(2)) {
			m_gameData.m_openSkins.Add (2);
		}
		
		if (!isOk) {
			m_gameData.m_upgrades = new List<int> (new int[77]);
			PlayerMoney.ResetMoney ();
			Save ();
		} else {
			m_canSkipCartoon = true;
		}
		
		CheckSteamAchievements ();

		CheckLabDummyDestroyedBug ();
	}

	private static void CheckSteamAchievements()
	{
		if (m_gameData.m_completedSteamAchievements.Length < TOTAL_STEAM_ACHIEVEMENTS) {
			bool[] tmpCompletedSteamAchievements = new bool[TOTAL_STEAM_ACHIEVEMENTS];
			for (int i = 0; i < m_gameData.m_completedSteamAchievements.Length; i++) {
				tmpCompletedSteamAchievements [i] = m_gameData.m_completedSteamAchievements [i];
			}
			m_gameData.m_completedSteamAchievements = tmpCompletedSteamAchievements;
		}

		if (m_gameData.m_completedSteamAchievements [GameSave.A_TUTORIAL_COMPLETED] &&
			!m_gameData.m_openHats.Contains (9)) {
			m_gameData.m_openHats.Add (9);
		}
	}

	private static void CheckLabDummyDestroyedBug()
	{
		if (false == m_gameData.m_labDummyDestroyed && m_gameData.m_damageRecordStory == 16100.0f) {
			m_gameData.m_labDummyDestroyed = true;
		}
	}

	public static void ShareRoom(string name, string roomFilePath, string shareDescription)
	{
		if (File.Exists (roomFilePath)) {
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (roomFilePath, FileMode.Open);
			RoomData roomData = bf.Deserialize (file) as RoomData;
			file.Close ();

			string roomDataStr = JsonUtility.ToJson (roomData);
			#if UNITY_STANDALONE
			SteamWorkshop.singleton.SaveToWorkshop (name, roomDataStr, name, shareDescription);
			#endif
		}
	}

	public static void SaveRoom(string roomName, List<GameObject> objects, bool useNameAsSavePath = false)
	{
		UpgradesGUI upgradesGUI = GameObject.Find("Canvas").GetComponent<GUIManager>().GetUpgradesGUI();

		RoomData roomData = new RoomData ();

		if (GameMode.GetGameMode () == GameMode.M_DESERT) {
			roomData.m_isSandMode = true;
		} else if (GameMode.GetGameMode () == GameMode.M_DUNGEON) {
			roomData.m_isDungeonMode = true;
		} else if (GameMode.GetGameMode () == GameMode.M_SANDBOX || GameMode.GetGameMode () == GameMode.M_MASTER) {
			roomData.m_isLabSandMode = true;
		} else if (GameMode.GetGameMode () == GameMode.M_HAND) {
            roomData.m_isHandRoom = true;
        }

		roomData.m_objects = SaveObjectsToList (objects);
		roomData.SetupUpgrades (upgradesGUI.GetWeaponLevels ());
		
		string fileName = string.Empty;
		if (useNameAsSavePath) {
			fileName = roomName;
		} else {
			roomData.m_roomName = roomName;
			fileName = Application.persistentDataPath + "/" + roomName + ROOM_FILE_EXT;
			if (GameMode.GetGameMode () == GameMode.M_DESERT) {
				fileName = Application.persistentDataPath + "/" + roomName + DESERT_ROOM_FILE_EXT;
			} else if (GameMode.GetGameMode () == GameMode.M_DUNGEON) {
				fileName = Application.persistentDataPath + "/" + roomName + DUNGEON_ROOM_FILE_EXT;
			} else if (GameMode.GetGameMode () == GameMode.M_SANDBOX || GameMode.GetGameMode () == GameMode.M_MASTER) {
				fileName = Application.persistentDataPath + "/" + roomName + LAB_SANDBOX_ROOM_FILE_EXT;
			} else if (GameMode.GetGameMode () == GameMode.M_HAND) {
                fileName = Application.persistentDataPath + "/" + roomName + HAND_ROOM_FILE_EXT;
			}
		}

		FileStream file = File.Open (fileName, FileMode.OpenOrCreate);
		BinaryFormatter bf = new BinaryFormatter();
		bf.Serialize (file, roomData);
		file.Close ();
	}

	public static void SaveSubscribedRoom(string roomData)
	{
		BinaryFormatter bf = new BinaryFormatter();
		RoomData roomDataObject = JsonUtility.FromJson <RoomData>(roomData);
		string fileName = Path.GetFileName (roomDataObject.m_roomName);

		if (fileName == string.Empty) {
			fileName = "no_name";
		}

		string filePath = Application.persistentDataPath + "/" + fileName + SUB_ROOM_FILE_EXT;

		if (roomDataObject.m_isSandMode) {
			filePath = Application.persistentDataPath + "/" + fileName + DESERT_SUB_ROOM_FILE_EXT;
		} else if (roomDataObject.m_isDungeonMode) {
			filePath = Application.persistentDataPath + "/" + fileName + DUNGEON_SUB_ROOM_FILE_EXT;
		} else if (roomDataObject.m_isLabSandMode) {
			filePath = Application.persistentDataPath + "/" + fileName + LAB_SANDBOX_SUB_ROOM_FILE_EXT;
		} else if (roomDataObject.m_isHandRoom) {
            filePath = Application.persistentDataPath + "/" + fileName + HAND_ROOM_SUB_FILE_EXT;
        }

		FileStream file = File.Open (filePath, FileMode.OpenOrCreate);
		bf.Serialize (file, roomDataObject);
		file.Close ();
	}

	public static void DeleteRoom(string roomFilePath, string roomImgFilePath)
	{
		if (File.Exists (roomFilePath))
			File.Delete (roomFilePath);

		if (File.Exists (roomImgFilePath))
			File.Delete (roomImgFilePath);
	}

	public static int GetRoomCost(string roomFilePath)
	{
		if (File.Exists (roomFilePath)) {
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (roomFilePath, FileMode.Open);
			RoomData roomData = null;
			try {
				roomData = bf.Deserialize(file) as RoomData;
				file.Close ();
			} catch {
				file.Close ();
				return -1;
			}
			
			PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

			int cost = 0;
			for (int i = 0; i < roomData.m_objects.Count; i++) {
				ObjectType objectType = roomData.m_objects [i];
				cost += placementGrid.GetCost (objectType.type);
			}

			return cost;
		}

		return 0;
	}

	public static bool[] GetUsedWeapons(string roomFilePath)
	{
		bool[] weapons = new bool[77];

		if (File.Exists (roomFilePath)) {
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (roomFilePath, FileMode.Open);
			RoomData roomData = bf.Deserialize (file) as RoomData;
			file.Close ();
			
			PlacementGrid placementGrid = GameObject.Find ("PlacementGrid").GetComponent<PlacementGrid> ();
			
			for (int i = 0; i < roomData.m_objects.Count; i++) {
				ObjectType objectType = roomData.m_objects [i];
				weapons [objectType.type] = true;
			}
		}
		return weapons;
	}

	public static List<int> GetUsedUpgrades(string roomFilePath)
	{
		List<int> upgrades = new List<int> ();

		if (File.Exists (roomFilePath)) {
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (roomFilePath, FileMode.Open);
			RoomData roomData = bf.Deserialize (file) as RoomData;
			file.Close ();

			upgrades = roomData.m_weaponsLevels;
		}
		return upgrades;
	}
	
	public static bool LoadRoom(string roomFilePath)
	{
		if (File.Exists (roomFilePath)) {
			IN_LOAD_GAME = true;
			
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (roomFilePath, FileMode.Open);
			RoomData roomData = bf.Deserialize (file) as RoomData;
			file.Close ();

			PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
			
			placementGrid.DoCLearAllSilent ();
			
			for (int i = 0; i < roomData.m_objects.Count; i++) {
				ObjectType objectType = roomData.m_objects [i];
				
				var position = new Vector3 (objectType.pos.x, objectType.pos.y, 0);
				Quaternion rotation = objectType.rotation;

				GameObject newObject = placementGrid.CreateObject (objectType.type, rotation, position,
					false, true, objectType.placementType, objectType.scale, objectType.rotationSpeed);

				if (newObject != null) {
					if (objectType.type == 8 || objectType.type == 63) {
						if (TeleportManager.instance.teleportCount > 1)
							PlayerMoney.IncDollars (Game.instance.placementGrid.GetCost (objectType.type), false);
					}
					if (objectType.type == WeaponManager.WEAPON_MINI_LASER && newObject.GetComponent<MiniLaser> ().connectedLaser != null ) {
						PlayerMoney.IncDollars (Game.instance.placementGrid.GetCost (objectType.type), false);
					}
					if (objectType.type == WeaponManager.WEAPON_LIGHTNING && newObject.GetComponent<Tesla> ().connectedLightning != null ) {
						PlayerMoney.IncDollars (Game.instance.placementGrid.GetCost (objectType.type), false);
					}
				}
			}

			IN_LOAD_GAME = false;

			return true;
		}
		return false;
	}

	public static List<string> GetRoomsList()
	{
		List<string> roomsList = new List<string> ();
		string s = string.Empty;
		if (GameMode.GetGameMode () == GameMode.M_LAB_STORY) {
			s = "*.room";
		} else if (GameMode.GetGameMode () == GameMode.M_DESERT) {
			s = "*.droom";
		} else if (GameMode.GetGameMode () == GameMode.M_DUNGEON) {
			s = "*.uroom";
		} else if (GameMode.GetGameMode () == GameMode.M_SANDBOX || GameMode.GetGameMode () == GameMode.M_MASTER) {
			s = "*.sroom";
		} else if (GameMode.GetGameMode () == GameMode.M_HAND) {
            s = "*.hroom";
        }
		foreach (string file in Directory.GetFiles(Application.persistentDataPath+"/", s)) {
			roomsList.Add (file);
		}

		if (GameMode.GetGameMode () == GameMode.M_LAB_STORY || GameMode.GetGameMode () == GameMode.M_DUNGEON) {
			s = "*.sroom";
			foreach (string file in Directory.GetFiles(Application.persistentDataPath+"/", s)) {
				roomsList.Add (file);
			}
		}
		if (GameMode.GetGameMode () == GameMode.M_SANDBOX || GameMode.GetGameMode () == GameMode.M_MASTER) {
			s = "*.room";
			foreach (string file in Directory.GetFiles(Application.persistentDataPath+"/", s)) {
				roomsList.Add (file);
			}
			s = "*.uroom";
			foreach (string file in Directory.GetFiles(Application.persistentDataPath+"/", s)) {
				roomsList.Add (file);
			}
		}

		return roomsList;
	}

	public static List<string> GetWorkshopRoomsList()
	{
		List<string> roomsList = new List<string> ();
		string s = string.Empty;
		if (GameMode.GetGameMode () == GameMode.M_LAB_STORY) {
			s = "*.subroom";
		} else if (GameMode.GetGameMode () == GameMode.M_DESERT) {
			s = "*.dsubroom";
		} else if (GameMode.GetGameMode () == GameMode.M_DUNGEON) {
			s = "*.usubroom";
		} else if (GameMode.GetGameMode () == GameMode.M_SANDBOX || GameMode.GetGameMode() == GameMode.M_MASTER) {
			s = "*.ssubroom";
		} else if (GameMode.GetGameMode () == GameMode.M_HAND) {
            s = "*.hsubroom";
        }
		foreach (string file in Directory.GetFiles(Application.persistentDataPath+"/", "*"+s)) {
			roomsList.Add (file);
		}

		if (GameMode.GetGameMode () == GameMode.M_LAB_STORY || GameMode.GetGameMode () == GameMode.M_DUNGEON) {
			s = "*.ssubroom";
			foreach (string file in Directory.GetFiles(Application.persistentDataPath+"/", s)) {
				roomsList.Add (file);
			}
		}
		if (GameMode.GetGameMode () == GameMode.M_SANDBOX || GameMode.GetGameMode() == GameMode.M_MASTER) {
			s = "*.subroom";
			foreach (string file in Directory.GetFiles(Application.persistentDataPath+"/", s)) {
				roomsList.Add (file);
			}

			s = "*.usubroom";
			foreach (string file in Directory.GetFiles(Application.persistentDataPath+"/", s)) {
				roomsList.Add (file);
			}
		}

		return roomsList;
	}

	public static void LoadLabStory()
	{
		int money = 75;
		if (ChBt.NEED_CH) {
			money += 15000;
		}

		money += PlayerMoney.GetMoneyForDamage(gameData.m_damageRecordStory / 16100f);

		for (int i = 0; i < 118; i++) {
			if (m_completedAchievements[i])
			{
				int n = i;
				BaseAchievement ba = BaseAchievement.CreateByNumber(BaseAchievement.ACHIEVEMENTS_ORDER[n], n);
				if (ba.m_rewardType == BaseAchievement.COINS)
				{
					money += ba.m_reward;
				}
				ba = null;
			}
		}
		int mon = gameData.m_dollars;
		if (mon != money)
			mon = money;
		PlayerMoney.LoadMoney(mon, gameData.m_euros);

		PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

		bool successLoad = LoadRoom (GetLabRoomFileName ());
		//clear objects after load room, just to avoid dublling of objects.
		if (successLoad) {
			if (m_gameData.m_objects != null && m_gameData.m_objects.Count > 0) {
				m_gameData.m_objects.Clear ();
			}
		}

		if (!successLoad) {

			IN_LOAD_GAME = true;
			bool fPart = true;
			for (int i = 0; i < m_gameData.m_objects.Count; i++)
			{
				ObjectType o = m_gameData.m_objects[i];

				var position = new Vector3 (o.pos.x, o.pos.y, 0);
				Quaternion rotation = o.rotation;

				placementGrid.CreateObject(o.type, rotation, position, false, fPart, o.placementType, o.scale, o.rotationSpeed);

				if (fPart)
				{
					if (PlacementGrid.IsWeaponHasSecondPart(o.type))
					{
						fPart = false;
					}
				}
				else
				{
					fPart = true;
				}

			}
			IN_LOAD_GAME = false;
		}

		GUIManager guiManager = GameObject.Find ("Canvas").GetComponent<GUIManager> ();
		guiManager.GetUpgradesGUI ().SetWeaponLevels (gameData.m_upgrades);
		guiManager.GetBaseGUI ().SetVisibleAchievements (GUIBaseButtons.VC_ACHIEVEMENTS_ONLY);
		if (gameData.m_tutorialProgress >= TUTORIAL_3) {
			guiManager.GetBaseGUI ().SetVisibleAchievements (GUIBaseButtons.VC_BUTTONS_BUT_SETTINGS);
		}
		if (gameData.m_tutorialProgress >= TUTORIAL_7) {
			guiManager.GetBaseGUI ().SetVisibleAchievements (GUIBaseButtons.VC_ALL);
		}
		guiManager.GetAchievementProgress ().UpdateProgress (false);
		guiManager.GetHealthGUI ().SetRecordDamage (m_gameData.m_damageRecordStory, false, true);
	}

	public static void LoadSandbox()
	{
		PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

		bool successLoad = LoadRoom (GetSandboxRoomFileName ());

		//clear objects after load room, just to avoid dublling of objects.
		if (successLoad) {
			if (m_gameData.m_objectsSandbox != null && m_gameData.m_objectsSandbox.Count > 0) {
				m_gameData.m_objectsSandbox.Clear ();
			}
		}

		if (!successLoad) {
			
			IN_LOAD_GAME = true;
			for (int i = 0; i < m_gameData.m_objectsSandbox.Count; i++)
			{
				ObjectType o = m_gameData.m_objectsSandbox[i];

				var position = new Vector3 (o.pos.x, o.pos.y, 0f);
				Quaternion rotation = o.rotation;
				
				placementGrid.CreateObject (o.type, rotation, position, false, false, o.placementType, o.scale, o.rotationSpeed);
			}
			IN_LOAD_GAME = false;
		}


		GUIManager guiManager = GameObject.Find ("Canvas").GetComponent<GUIManager> ();
		guiManager.GetUpgradesGUI ().SetWeaponLevelsToMax ();
		guiManager.GetBaseGUI ().SetVisibleAchievements (GUIBaseButtons.VC_NONE);
		guiManager.GetBaseGUI ().ShowSendboxLabel ();
		guiManager.GetHealthGUI ().SetRecordDamage (m_gameData.m_damageRecordSandbox, false, true);
		guiManager.GetHealthGUI ().HideWeaponsBar ();
		guiManager.GetBuildingGUI ().OpenAllWeapons ();
		guiManager.HideTutorialHolder ();
		guiManager.GetAchievementProgress ().Hide ();

		PlayerMoney.ZeroEuros();
	}

	public static void LoadDesert()
	{
		PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

		bool successLoad = LoadRoom (GetDesertRoomFileName ());

		//clear objects after load room, just to avoid dublling of objects.
		if (successLoad) {
			if (m_gameData.m_objectsDestroer != null && m_gameData.m_objectsDestroer.Count > 0) {
				m_gameData.m_objectsDestroer.Clear ();
			}
		}

		if (!successLoad) {
			
			IN_LOAD_GAME = true;

			if (m_gameData.m_objectsDestroer != null) {
				for (int i = 0; i < m_gameData.m_objectsDestroer.Count; i++) {
					ObjectType o = m_gameData.m_objectsDestroer [i];

					var position = new Vector3 (o.pos.x, o.pos.y, 0f);
					Quaternion rotation = o.rotation;

					placementGrid.CreateObject (o.type, rotation, position, false, false, o.placementType, o.scale, o.rotationSpeed);
				}
			}

			IN_LOAD_GAME = false;
		}


		GUIManager guiManager = GameObject.Find ("Canvas").GetComponent<GUIManager> ();
		guiManager.GetUpgradesGUI ().SetWeaponLevelsToMax ();
		guiManager.GetBaseGUI ().SetVisibleAchievements (GUIBaseButtons.VC_NONE);
		guiManager.GetBaseGUI ().ShowDesertLabel ();
		guiManager.GetHealthGUI ().SetRecordDamage (Mathf.RoundToInt(16100f), false, true);
		guiManager.GetHealthGUI ().HideWeaponsBar ();
		guiManager.GetBuildingGUI ().OpenAllWeapons ();
		guiManager.HideTutorialHolder ();
		guiManager.GetAchievementProgress ().Hide ();

		PlayerMoney.ZeroEuros();
	}

	public static void LoadDungeon()
	{
		int money = 75;
		if (ChBt.NEED_CH) {
			money += 15000;
		}
		money += PlayerMoney.GetMoneyForDamage(gameData.m_damageRecordDungeon / 16100f);

        for (int i = 118; i < 216; i++)
        {
            if (m_completedAchievements[i])
            {
                int n = i - 118;
                BaseAchievement ba = BaseAchievement.CreateByNumber(BaseAchievement.ACHIEVEMENTS_ORDER[n], n);
                if (ba.m_rewardType == BaseAchievement.COINS)
                {
                    money += ba.m_reward;
                }
                ba = null;
            }
        }

		int mon = gameData.m_dollarsDungeon;
		if (mon != money)
			mon = money;
		PlayerMoney.LoadMoney(mon, gameData.m_eurosDungeon);

		PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

		bool successLoad = LoadRoom (GetDungeonRoomFileName ());

		//clear objects after load room, just to avoid dublling of objects.
		if (successLoad) {
			if (m_gameData.m_objectsDungeon != null && m_gameData.m_objectsDungeon.Count > 0) {
				m_gameData.m_objectsDungeon.Clear ();
			}
		}

		if (!successLoad) {
			
			IN_LOAD_GAME = true;
			bool fPart = true;
			for (int i = 0; i < m_gameData.m_objectsDungeon.Count; i++)
			{
				ObjectType o = m_gameData.m_objectsDungeon[i];

				var position = new Vector3 (o.pos.x, o.pos.y, 0);
				Quaternion rotation = o.rotation;

				placementGrid.CreateObject(o.type, rotation, position, false, fPart, o.placementType, o.scale, o.rotationSpeed);

				if (fPart)
				{
					if (PlacementGrid.IsWeaponHasSecondPart(o.type))
					{
						fPart = false;
					}
				}
				else
				{
					fPart = true;
				}

			}
			IN_LOAD_GAME = false;
		}

        GUIManager guiManager = GameObject.Find ("Canvas").GetComponent<GUIManager> ();
		guiManager.GetUpgradesGUI ().SetWeaponLevels (gameData.m_upgrades);
		guiManager.GetBaseGUI ().SetVisibleAchievements (GUIBaseButtons.VC_ACHIEVEMENTS_ONLY);
		if (gameData.m_tutorialProgress >= TUTORIAL_3) {
			guiManager.GetBaseGUI ().SetVisibleAchievements (GUIBaseButtons.VC_BUTTONS_BUT_SETTINGS);
		}
		if (gameData.m_tutorialProgress >= TUTORIAL_7) {
			guiManager.GetBaseGUI ().SetVisibleAchievements (GUIBaseButtons.VC_ALL);
		}
		guiManager.GetAchievementProgress ().UpdateProgress (false);
		guiManager.GetHealthGUI ().SetRecordDamage (m_gameData.m_damageRecordDungeon, false, true);
	}

    public static void LoadHand()
    {
        int money = 500;
        if (ChBt.NEED_CH)
        {
            money += 15000;
        }
        money += PlayerMoney.GetMoneyForDamage(gameData.m_damageRecordHand / 8050f);

        if (gameData.m_box1Destroyed)
        {
            money += 100;
        }

        if (gameData.m_box2Destroyed)
        {
            money += 150;
        }

        if (gameData.m_box3Destroyed)
        {
            money += 200;
        }

        if (gameData.m_box4Destroyed)
        {
            money += 250;
        }

        for (int i = 216; i < 292; i++)
        {
            if (m_completedAchievements[i])
            {
                int n = i - 118 - 98;
                BaseAchievement ba = BaseAchievement.CreateByNumber(BaseAchievement.ACHIEVEMENTS_ORDER[n], n);
                if (ba.m_rewardType == BaseAchievement.COINS)
                {
                    money += ba.m_reward;
                }
                ba = null;
            }
        }

        PlayerMoney.LoadMoney(money, 0);

        LoadRoom(GetHandRoomFileName());

        GUIManager guiManager = GameObject.Find("Canvas").GetComponent<GUIManager>();
        guiManager.GetUpgradesGUI().SetWeaponLevelsToMax();
        guiManager.GetBuildingGUI().OpenAllWeapons();
        guiManager.GetBaseGUI().SetVisibleAchievements(GUIBaseButtons.VC_ALL);
        guiManager.GetAchievementProgress().UpdateProgress(false);
        guiManager.GetHealthGUI().SetRecordDamage(m_gameData.m_damageRecordHand, false, true);
    }

    public static void LoadMaster()
	{
		int money = 0;
        if (ChBt.NEED_CH)
        {
            money += 15000;
        }

        money += PlayerMoney.GetMoneyForDamage(gameData.m_damageRecordMaster / 16100f);

        money += 15000;

        PlayerMoney.LoadMoney(money, 0);

        LoadRoom(GetMasterRoomFileName());

        GUIManager guiManager = GameObject.Find("Canvas").GetComponent<GUIManager>();
        guiManager.GetUpgradesGUI().SetWeaponLevelsToMax();
        guiManager.GetBuildingGUI().OpenAllWeapons();
        guiManager.GetHealthGUI().HideWeaponsBar();
        guiManager.GetBaseGUI().SetVisibleAchievements(GUIBaseButtons.VC_ALL);
        guiManager.GetAchievementProgress().UpdateProgress(false);
        guiManager.GetHealthGUI().SetRecordDamage(m_gameData.m_damageRecordMaster, false, true);
    }

    public static int GetNextAchievementId(int startIndex)
	{
		for (int i = startIndex; i < 305; i++) {
			if (m_completedAchievements [i] == false) {
				return i;
			}
		}
		return BaseAchievement.ACHIEVEMENTS_ORDER.Count;
	}

	public static GameData gameData
	{
		get
		{
			return m_gameData;
		}
		set
		{
			m_gameData = value;
		}
	}

	public static void SetUpgrades(int[] upgrades)
	{
		m_gameData.m_upgrades.Clear ();
		for (int i = 0; i < 77; i++) {
			m_gameData.m_upgrades.Add(upgrades[i]);
		}
	}

	public static List<ObjectType> SaveObjectsToList(List<GameObject> objects)
	{
		List<ObjectType> l = new List<ObjectType>();

		for (int i = 0; i < objects.Count; i++) {
			GameObject go = objects[i];
			
			if (go != null)
			{
				GridElement gridElmnt = go.GetComponent<GridElement>();
				
				ObjectType o = new ObjectType();
				o.pos = go.transform.position;
				o.scale = go.transform.localScale;
				o.rotation = go.transform.rotation;
				o.type = gridElmnt.GetWeaponType();
				o.placementType = gridElmnt.GetMyPlacement();
				o.rotationSpeed = go.GetComponent<BaseWeapon>().m_rotationSpeed;
				
				l.Add(o);
			}
		}

		return l;
	}

	public static void CompleteAchievement(int id)
	{
		m_completedAchievements [id] = true;
	}

	public static uint GetCompletedLabAchievementNum()
	{
		uint labAch = 0;
		for (int i = 0; i < 118; i++) {
			if (m_completedAchievements [i]) {
				labAch++;
			}
		}
		return labAch;
	}

	public static uint GetCompletedDungeonAchievementNum()
	{
		uint dungAch = 0;
		for (int i = 118; i < 216; i++) {
			if (m_completedAchievements [i]) {
				dungAch++;
			}
		}
		return dungAch;
	}

    public static uint GetCompletedHandAchievementNum()
    {
        uint handAch = 0;
        for (int i = 216; i < 292; i++)
        {
            if (m_completedAchievements[i])
            {
                handAch++;
            }
        }
        return handAch;
    }

    public static int GetTutorialProgress()
	{
		return m_gameData.m_tutorialProgress;
	}

	public static int GetArmoryTutorialProgress()
	{
		return m_gameData.m_armoryTutorialProgress;
	}

	public static bool additionalUpgradesNotification
	{
		get
		{
			return m_gameData.m_additionalUpgradesNotification;
		}
		set
		{
			m_gameData.m_additionalUpgradesNotification = value;
		}
	}

	public static void SetTutorialProgress2(int val)
	{
		print (val);
		m_gameData.m_tutorialProgress = val;
	}

	public static void SetArmoryTutorialProgress(int val)
	{
		m_gameData.m_armoryTutorialProgress = val;
	}

	public static bool gifShown
	{
		get
		{
			return m_gameData.m_gifMenuShown;
		}
		set
		{
            m_gameData.m_gifMenuShown = true;
		}
	}

	public static bool dungeonTutorialReseted
	{
		get
		{
			return m_gameData.m_dungeonTutorialReseted;
		}
		set
		{
			m_gameData.m_dungeonTutorialReseted = value;
		}
	}

	public static bool IsSteamAchievementOpened(int id)
	{
		if (id == A_BEGINNING || id == A_FIRST_ACHIEVEMENT || id == A_TUTORIAL_COMPLETED) {
			return m_gameData.m_completedSteamAchievements [id];
		}

		return false;
	}

	public static bool IsSandboxAvaible()
	{
		return m_gameData.m_sandboxAvaible;
	}

    public static bool handModeFormationsOpened
    {
        get
        {
            return m_gameData.m_handModeFormationsOpened;
        }
        set
        {
            m_gameData.m_handModeFormationsOpened = value;
        }
    }

    public static bool handModeWaterLevelOpened
    {
        get
        {
            return m_gameData.m_handModeWaterOpened;
        }
        set
        {
            m_gameData.m_handModeWaterOpened = value;
        }
    }

    public static void OpenSandbox()
	{
		if (m_gameData.m_sandboxAvaible == false) {
			GameObject.Find ("Canvas").GetComponent<GUIManager> ().ShowSandboxOpen ();
			m_gameData.m_sandboxAvaible = true;
			Save ();
		}
	}

	public static void OpenDesertMode()
	{
		if (m_gameData.m_desertAvaible == false) {
			if (GameObject.Find ("Canvas").GetComponent<GUIManager> () != null) {
				GameObject.Find ("Canvas").GetComponent<GUIManager> ().ShowDesertOpen ();
			}
			m_gameData.m_desertFirstStart = true;
			m_gameData.m_desertAvaible = true;
			Save ();
		}
	}

	public static bool IsDesertModeAvailable()
	{
		if (m_gameData.m_desertAvaible == false && m_gameData.m_damageRecordStory >= 16100.0f) {
			OpenDesertMode ();
		}
		return m_gameData.m_desertAvaible;
	}

	public static bool IsDesertFirstStart()
	{
		return m_gameData.m_desertFirstStart;
	}

	public static void SetDesertFirstStart(bool _val = false)
	{
		m_gameData.m_desertFirstStart = _val;
	}

	public static List<int> GetOpenSkins()
	{
		if (m_gameData.m_openSkins == null) {
			m_gameData.m_openSkins = new List<int> ();
		}
		return new List<int>(m_gameData.m_openSkins);
	}

	public static void SetOpenSkins(List<int> _list)
	{
		m_gameData.m_openSkins = new List<int> (_list);
		Save ();
	}

	public static int GetCurrentSkin()
	{
		return m_gameData.m_currentSkin;
	}

	public static void SetCurrentSkin(int _index)
	{
		m_gameData.m_currentSkin = _index;
		Save ();
	}

	public static List<int> GetOpenHats()
	{
		if (m_gameData.m_openHats == null) {
			m_gameData.m_openHats = new List<int> ();
		}
		return new List<int>(m_gameData.m_openHats);
	}

	public static void SetOpenHats(List<int> _list)
	{
		m_gameData.m_openHats = new List<int> (_list);
		Save ();
	}

	public static int GetCurrentHat()
	{
		return m_gameData.m_currentHat;
	}

	public static void SetCurrentHat(int _index)
	{
		m_gameData.m_currentHat = _index;
		Save ();
	}

	public static bool labDummyDestroyed
	{
		get
		{
			return m_gameData.m_labDummyDestroyed || (dungeonDummyDestroyed == false && IsSandboxAvaible());
		}
		set
		{
			m_gameData.m_labDummyDestroyed = value;
		}
	}

	public static bool dungeonDummyDestroyed
	{
		get
		{
			return m_gameData.m_dungenDummyDestroyed;
		}
		set
		{
			m_gameData.m_dungenDummyDestroyed = value;
		}
	}

	public static void SetRecords(float _top, float _left, float _right, int _clockwise, int _counterclockwise, float _distTraveled, float _maxSpeed, float _flightTime)
	{
		m_gameData.m_topRecord = _top;
		m_gameData.m_leftRecord = _left;
		m_gameData.m_rightRecord = _right;
		m_gameData.m_clockwiseRecord = _clockwise;
		m_gameData.m_counterClockwiseRecord = _counterclockwise;
		m_gameData.m_distanceTraveledRecord = _distTraveled;
		m_gameData.m_maxSpeedRecord = _maxSpeed;
		m_gameData.m_flightTimeRecord = _flightTime;

		Save ();
	}

	public static void OpenSteamAchievement(int id, int param1 = 0, int param2 = 0, bool doSave = true, bool giveHat = true)
	{
		if (param1 < param2 || m_gameData.m_completedSteamAchievements [id]) {
			return;
		}
		m_gameData.m_completedSteamAchievements [id] = true;
		CheckAllFatalitiesOpened ();
		if (doSave) {
			Save ();
		}
	}

	private static void CheckAllFatalitiesOpened()
	{
		bool dopen = m_gameData.m_completedSteamAchievements [A_BULETALITY] &&

			m_gameData.m_completedSteamAchievements [A_Plasmality] &&
			m_gameData.m_completedSteamAchievements [A_Bladeality] &&
			m_gameData.m_completedSteamAchievements [A_Sawality] &&
			m_gameData.m_completedSteamAchievements [A_Portality] &&

			m_gameData.m_completedSteamAchievements [A_Fireality] &&
			m_gameData.m_completedSteamAchievements [A_Rocketality] &&
			m_gameData.m_completedSteamAchievements [A_Blackholeality] &&
			m_gameData.m_completedSteamAchievements [A_Bombality] &&
			m_gameData.m_completedSteamAchievements [A_Lightningality] &&
			m_gameData.m_completedSteamAchievements [A_Gravitality] &&
			m_gameData.m_completedSteamAchievements [A_Maceality] &&
			m_gameData.m_completedSteamAchievements [A_Shurikenality] &&
			m_gameData.m_completedSteamAchievements [A_Piranhality] &&
			m_gameData.m_completedSteamAchievements [A_Shotgunality] &&
			m_gameData.m_completedSteamAchievements [A_Discality] &&
			m_gameData.m_completedSteamAchievements [A_Laserality] &&
			m_gameData.m_completedSteamAchievements [A_Fatality] &&
			m_gameData.m_completedSteamAchievements [A_Stakeality] &&
			m_gameData.m_completedSteamAchievements [A_Poisonality] &&
			m_gameData.m_completedSteamAchievements [A_Spikeality] &&
			m_gameData.m_completedSteamAchievements [A_Monstrality] &&
			m_gameData.m_completedSteamAchievements [A_Frozenality] &&
			m_gameData.m_completedSteamAchievements [A_Grenadality] &&
			m_gameData.m_completedSteamAchievements[A_Wallality] &&
			m_gameData.m_completedSteamAchievements[A_Springality] &&
			m_gameData.m_completedSteamAchievements[A_Crossbowality] &&
			m_gameData.m_completedSteamAchievements[A_Minality];

		if (dopen) {
			OpenSteamAchievement (A_boss);
		}
	}

	public static void ResetTutorialProgress()
	{
		m_gameData.m_tutorialProgress = TUTORIAL_0;
	}

	public static void OpenStoryWeapon(int id)
	{
		m_gameData.m_openedWeaponsStory [id] = true;
	}

	public static void UpdateLabStoryDamageRecord(int val)
	{
		m_gameData.m_damageRecordStory = val;
	}

	public static void UpdateLabSandboxDamageRecord(int val)
	{
		m_gameData.m_damageRecordSandbox = val;
	}

	public static void UpdateDungeonDamageRecord(int val)
	{
		m_gameData.m_damageRecordDungeon = val;
	}

    public static void UpdateHandDamageRecord(int val)
    {
        m_gameData.m_damageRecordHand = val;
    }

    public static int GetDamageRecord()
	{
		return m_gameData.m_damageRecordStory;
	}

	public static int GetDamageRecordSandbox()
	{
		return gameData.m_damageRecordSandbox;
	}

    public static int GetDamageRecordHand()
    {
        return gameData.m_damageRecordHand;
    }

    public static int GetDungeonDamageRecord()
	{
		return gameData.m_damageRecordDungeon;
	}

	public static bool CanSkipCartoon()
	{
		return m_canSkipCartoon;
	}

	public static void ResetStoryProgress()
	{
		m_gameData.m_objects.Clear ();
		for (int i = 0; i < A_Top; i++) {
			m_gameData.m_upgrades [i] = 0;
		}
		for (int i = 0; i < 118; i++) {
			m_completedAchievements [i] = false;
		}
		m_gameData.m_completedAchievements = m_completedAchievements;

		m_gameData.m_euros = 0;
		m_gameData.m_dollars = 75;
		m_gameData.m_damageRecordStory = 0;
		PlayerMoney.ResetMoney ();
		
		Save();

		DeleteRoom (GetLabRoomFileName (), string.Empty);
	}

	public static void ResetDungeonProgress()
	{
		m_gameData.m_objectsDungeon.Clear ();
		for (int i = A_Top; i < 77; i++) {
			m_gameData.m_upgrades [i] = 0;
		}
		for (int i = 118; i < 216; i++) {
			m_completedAchievements [i] = false;
		}
		m_gameData.m_completedAchievements = m_completedAchievements;

        m_gameData.m_eurosDungeon = 0;
		m_gameData.m_dollarsDungeon = 75;
		m_gameData.m_damageRecordDungeon = 0;
		PlayerMoney.ResetMoney ();
        
		Save();

		DeleteRoom (GetDungeonRoomFileName (), string.Empty);
	}

    public static void ResetHandProgress()
    {
        for (int i = 216; i < 292; i++)
        {
            m_completedAchievements[i] = false;
        }

        m_gameData.m_damageRecordHand = 0;

        m_gameData.m_openedWeaponsHand.Clear();

        m_gameData.m_handModeWaterOpened = false;
        m_gameData.m_handModeFormationsOpened = false;

        m_gameData.m_box1Destroyed = false;
        m_gameData.m_box2Destroyed = false;
        m_gameData.m_box3Destroyed = false;
        m_gameData.m_box4Destroyed = false;

        PlayerMoney.ResetMoney();

        Save();

        DeleteRoom(GetHandRoomFileName(), string.Empty);
    }

    public static void IncFatalityCounter(int weaponId)
	{
		m_gameData.m_fatalitiesCount [weaponId]++;
	}

	public static int GetFatalityCounter(int weaponId)
	{
		return m_gameData.m_fatalitiesCount [weaponId];
	}

	public static bool GetViralShown()
	{
		return m_gameData.m_viralShown;
	}

	public static void SetViralShown()
	{
		m_gameData.m_viralShown = true;
	}

	public static void SaveStoryObjects()
	{
		if (GameMode.IsDungeonMode ()) {
			SaveRoom (GetDungeonRoomFileName (), GameObject.Find ("PlacementGrid").GetComponent<PlacementGrid> ().GetObjects (), true);
		} else if (GameMode.GetGameMode () == GameMode.M_LAB_STORY) {
			SaveRoom (GetLabRoomFileName (), GameObject.Find ("PlacementGrid").GetComponent<PlacementGrid> ().GetObjects (), true);
		}
	}

	public static bool IsRagdollDestoryedInLab()
	{
		return gameData.m_damageRecordStory >= 16100;
	}

	public static bool IsRagdollDestoryedInMedieval()
	{
		return gameData.m_damageRecordDungeon >= 16100;
	}

	public static string GetMasterRoomFileName()
    {
        return Application.persistentDataPath + "/master_save" + MASTER_SAVE_FILE_EXT;
    }

    public static string GetHandRoomFileName()
    {
        return Application.persistentDataPath + "/hnd_save" + HAND_SAVE_FILE_EXT;
    }

	public static string GetDungeonRoomFileName()
	{
		return Application.persistentDataPath + "/dungeon_save" + DUNGEON_SAVE_FILE_EXT;
	}

	public static string GetLabRoomFileName()
	{
		return Application.persistentDataPath + "/lab_save" + LAB_STORY_SAVE_FILE_EXT;
	}

	public static string GetSandboxRoomFileName()
	{
		return Application.persistentDataPath + "/sandbox_save" + LAB_SANDBOX_SAVE_FILE_EXT;
	}

	public static string GetDesertRoomFileName()
	{
		return Application.persistentDataPath + "/desert_save" + DESERT_SAVE_FILE_EXT;
	}

    public static List<int> GetOpenedHandModeWeapons()
    {
        return gameData.m_openedWeaponsHand;
    }

    public static void OpenHandModeWeapon(int id)
    {
        if (!gameData.m_openedWeaponsHand.Contains(id))
        {
            gameData.m_openedWeaponsHand.Add(id);
        }
    }
}
