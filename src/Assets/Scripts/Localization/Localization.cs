/*
 * Loads translated strings from an XML spreadsheet resource into a dictionary from text key to
 * per-language array, and chooses the current language. The first use of Instance or GetText
 * builds the singleton under a lock, loads the XML and reads any saved language. It then maps the
 * system language through the Steam-name switch, where a saved choice wins. Setting
 * currentLanguage raises OnChangeLang on the instance and saves the choice. GetText indexes a
 * key's array by the Language enum value.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

public class Localization
{
    public delegate void OnChangeLanguage();
    public event OnChangeLanguage OnChangeLang;

    /// <summary>
    /// volatile together with the lock gives double-checked creation, so other threads never see a
    /// half-built instance.
    /// </summary>
    private static volatile Localization m_instanceSingleton;

    public static Localization Instance
    {
        get { if (m_instanceSingleton == null)
            {
                lock (m_syncLock)
                {
                    if(m_instanceSingleton == null)
                    {
                        m_instanceSingleton = new Localization();
                        // Order matters: the saved language must be read before
                        // SetLanguageFromSystem, whose last step lets a saved choice override the
                        // detected one.
                        LoadXML();
                        LoadLanguageFromPlayerPrefs();
                        SetLanguageFromSystem();
                        // Once this is set, GetText skips the Instance getter.
                        m_createInstance = true;
                    }
                }
            }
            return m_instanceSingleton;
        }
     
    }

    void Awake()
    {
    }

    private static void LoadXML()
    {
        // Guard so the dictionary is built only once.
        if (m_locDict != null) return;

        m_locDict = new Dictionary<string, string[]>();

        TextAsset xml_doc_text = (TextAsset)Resources.Load(m_fileName);
        xmlDoc = new XmlDocument();
        // A null resolver stops XmlDocument from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml_doc_text.text);
        FillDictionary();

        // After FillDictionary the strings live only in m_locDict, so the DOM and the TextAsset
        // are released.
        xmlDoc.RemoveAll();
        Resources.UnloadAsset(xml_doc_text);
    }

    private static Language m_currentLanguage = Language.EN;
    private static string m_fileName = "xmlLocalization2";

    public static Language currentLanguage
    {
        get
        {
            return m_currentLanguage;
        }
        set
        {
            // Only a real change raises OnChangeLang and writes PlayerPrefs; reading Instance here
            // also builds the singleton if needed.
            if (m_currentLanguage != value)
            {
                m_currentLanguage = value;
                if (Instance.OnChangeLang != null)
                {
                    Instance.OnChangeLang();
                }
                SaveLanguageInPlayerPrefs();
            }
        }
    }
    private static bool m_createInstance = false;
    private static object m_syncLock = new object();
    private static XmlDocument xmlDoc = null;
    /// <summary>
    /// -1 means no saved choice; any other value overrides detected languages.
    /// </summary>
    private static int _langFromPlayerPrefs = -1;

    #region Player Prefs

    private const string LANGUAGE_SAVE_NAME = "LANGUAGE_SAVE_NAME";
    private static void SaveLanguageInPlayerPrefs()
    {
        _langFromPlayerPrefs = (int)m_currentLanguage;
        PlayerPrefs.SetInt(LANGUAGE_SAVE_NAME, (int)m_currentLanguage);
    }

    private static void LoadLanguageFromPlayerPrefs()
    {
        _langFromPlayerPrefs = PlayerPrefs.GetInt(LANGUAGE_SAVE_NAME, -1);
    }
    #endregion

    /// <summary>
    /// Checks tip_1 through tip_99 in order and skips gaps instead of stopping at the first missing
    /// number. It reads m_locDict directly, so the dictionary must already be loaded through
    /// Instance or GetText.
    /// </summary>
    public static List<string> GetTipIds()
    {
        List<string> tipLocaliationNames = new List<string>();
        for (int i = 1; i < 100; i++)
        {
            if (m_locDict.ContainsKey("tip_" + i)) { tipLocaliationNames.Add("tip_" + i); }
        }
        return tipLocaliationNames;
    }

    public static string GetText(string _textID, Language _lang = Language.NULL)
    {
        if (!m_createInstance)
        {
            var localization = Instance;
        };
        // Language.NULL selects the current language.
        Language lang = _lang == Language.NULL ? m_currentLanguage : _lang;
        string ret = string.Empty;

        string key = string.Empty;
        bool keyFound = false;
        if (keyFound && m_locDict.ContainsKey(key))
        {
            ret = m_locDict[key][(int)lang];
        }

        else if (m_locDict.ContainsKey(_textID))
        {
            // The enum value indexes the row's language columns; a column the row lacks stays null
            // and becomes "translate error" below.
            ret = m_locDict[_textID][(int)lang];
        }
        else
        {
            // A missing key yields a visible placeholder naming the id instead of throwing.
            ret = "<text: " + _textID + " not found>";
        }
        if (ret == null)
        {
           ret = "translate error";
        }

        return ret;
    }

    private static Dictionary<string, string[]> m_locDict;

    /// <summary>
    /// Keeps the last ss:Worksheet under the root and the last Table inside it, then turns each Row
    /// into an entry. The first cell is the key and the following cells fill a 25-slot array in
    /// order, so a row "hello | Hello | Hola" maps "hello" to {"Hello", "Hola", null, …}. A later
    /// row with the same key replaces the earlier one. A row with more than 26 cells would index
    /// past the array and throw.
    /// </summary>
    private static void FillDictionary()
    {
        XmlNodeList main_doc_items = xmlDoc.DocumentElement.ChildNodes;

        XmlNode objsOnlyNode = null;
        int intCount = main_doc_items.Count;
        XmlNode mainItem;
        for (int i = 0; i < intCount; i++)
        {
            mainItem = main_doc_items.Item(i);

            if (mainItem.Name == "ss:Worksheet")
            {
                objsOnlyNode = mainItem;
            }
        }

        XmlNode tableNode = null;
        intCount = objsOnlyNode.ChildNodes.Count;
        for (int i = 0; i < intCount; i++)
        {
            mainItem = objsOnlyNode.ChildNodes.Item(i);

            if (mainItem.Name == "Table")
            {
                tableNode = mainItem;
            }
        }

        XmlNodeList childNodes = tableNode.ChildNodes;

        XmlNodeList rowFields = null;

        intCount = childNodes.Count;
        for (int i = 0; i < intCount; i++)
        {
            mainItem = childNodes.Item(i);

            if (mainItem.Name != "Row") continue;

            rowFields = mainItem.ChildNodes;

            string handleKey = rowFields.Item(0).InnerText;

            string[] languagesAr = new string[25];
            int fieldCount = rowFields.Count;

            for (int fitItem = 1; fitItem < fieldCount; fitItem++)
            {
                languagesAr[fitItem - 1] = rowFields.Item(fitItem).InnerText;
            }

            m_locDict[handleKey] = languagesAr;
        } 
    }

    /// <summary>
    /// сначала он пытается определить язык по конфигу steam, если не получается, то по конфигу системы 
    /// </summary>
    private static void SetLenguageFromSteam(string forceLang = "", bool trySetFromSystem = true)
    {
        // Takes the given name, or Steam's UI language name when none is passed, and maps it onto
        // the Language enum. An unknown name falls back to the system language when
        // trySetFromSystem is true, and otherwise leaves the current language unchanged.
        string language = string.Empty;

        if (forceLang == string.Empty)
        {
            language = MySteamManager.GetSteamUILanguage();
        }
        else
        {
            language = forceLang;
        }
        Debug.Log("SetLanguageFromSteam: " + language);

        switch (language)
        {
            case "english":
                m_currentLanguage = Language.EN;
                break;
            case "spanish":
                m_currentLanguage = Language.ES;
                break;
            case "german":
                m_currentLanguage = Language.DE;
                break;
            case "french":
                m_currentLanguage = Language.FR;
                break;
            case "italian":
                m_currentLanguage = Language.IT;
                break;
            case "portuguese":
                m_currentLanguage = Language.PT;
                break;
            case "swedish":
                m_currentLanguage = Language.SE;
                break;
            case "turkish":
                m_currentLanguage = Language.TR;
                break;
            case "russian":
                m_currentLanguage = Language.RU;
                break;
            case "ukrainian":
                m_currentLanguage = Language.UA;
                break;
            case "schinese":
                m_currentLanguage = Language.CH;
                break;
            case "brazilian":
                m_currentLanguage = Language.PT_BR;
                break;
            case "polish":
                m_currentLanguage = Language.PL;
                break;
            case "koreana":
                m_currentLanguage = Language.KR;
                break;
            case "hungarian":
                m_currentLanguage = Language.HU;
                break;
            case "japanese":
                m_currentLanguage = Language.JP;
                break;
            case "dutch":
                m_currentLanguage = Language.NL;
                break;
            case "belarusian":
                m_currentLanguage = Language.BL;
                break;
            case "romanian":
                m_currentLanguage = Language.RO;
                break;
            case "tchinese":
                m_currentLanguage = Language.CH_T;
                break;
            case "catalan":
                m_currentLanguage = Language.CT;
                break;
            case "arabic":
                m_currentLanguage = Language.AR;
                break;
            // SetLanguageFromSystem calls back with trySetFromSystem false, which stops the two
            // methods from calling each other endlessly.
            default:
                if (trySetFromSystem)
                {
                    SetLanguageFromSystem();                    
                }
                break;
        }

        // A language saved in PlayerPrefs wins over whatever was detected above.
        if (_langFromPlayerPrefs != -1) 
        {
            m_currentLanguage = (Language) _langFromPlayerPrefs;
        }
    }

    /// <summary>
    /// Converts Unity's SystemLanguage into the Steam-style names so that one switch does the
    /// mapping, and unlisted languages become "english". The "brazilian" and "tchinese" cases can
    /// be reached only through Steam names.
    /// </summary>
    private static void SetLanguageFromSystem()
    {
        SystemLanguage language = Application.systemLanguage;

        string strLang = string.Empty;
        switch (language)
        {
            case SystemLanguage.English:
                strLang = "english";
                break;
            case SystemLanguage.Spanish:
                strLang = "spanish";
                break;
            case SystemLanguage.German:
                strLang = "german";
                break;
            case SystemLanguage.French:
                strLang = "french";
                break;
            case SystemLanguage.Italian:
                strLang = "italian";
                break;
            case SystemLanguage.Portuguese:
                strLang = "portuguese";
                break;
            case SystemLanguage.Swedish:
                strLang = "swedish";
                break;
            case SystemLanguage.Turkish:
                strLang = "turkish";
                break;
            case SystemLanguage.Russian:
                strLang = "russian";
                break;
            case SystemLanguage.Ukrainian:
                strLang = "ukrainian";
                break;
            case SystemLanguage.ChineseSimplified:
                strLang = "schinese";
                break;
            case SystemLanguage.Polish:
                strLang = "polish";
                break;
            case SystemLanguage.Korean:
                strLang = "koreana";
                break;
            case SystemLanguage.Hungarian:
                strLang = "hungarian";
                break;
            case SystemLanguage.Japanese:
                strLang = "japanese";
                break;
            case SystemLanguage.Dutch:
                strLang = "dutch";
                break;
            case SystemLanguage.Belarusian:
                strLang = "belarusian";
                break;
            case SystemLanguage.Romanian:
                strLang = "romanian";
                break;
            case SystemLanguage.Catalan:
                strLang = "catalan";
                break;
            case SystemLanguage.Arabic:
                strLang = "arabic";
                break;
            default:
                strLang = "english";
                break;
        }

        SetLenguageFromSteam(strLang, false);
    }
}
