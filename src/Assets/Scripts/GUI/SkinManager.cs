/*
 * Tracks which skins are unlocked and which one is current, saves both through GameSave, and
 * applies the current skin to SkinSwitcher components on the game ragdoll or on the door display.
 * Start loads the unlocked list and the saved current skin. SetSkin and SetSkinInDoor look up the
 * matching Skin in m_skins by type, hand it to each switcher, then refresh helmets. OpenSkin adds
 * a skin to the unlocked list, saves it, and spawns a popup that HideOpenSkin hides and destroys
 * about two seconds later. A static instance gives other scripts access, and in debug builds keys
 * unlock skins while a typed word resets the unlocks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SkinManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_openSkinPref;
    /// <summary>
    /// Searched by type with List.Find, which returns null when no entry has the requested type.
    /// </summary>
    [SerializeField]
    private List<Skin> m_skins = new List<Skin> ();
    [SerializeField]
    private SkinEnum m_currentSkinType;
    /// <summary>
    /// Set only by SetSkin or SetSkinInDoor, so it stays null until one of them runs; the skin
    /// property returns it.
    /// </summary>
    private Skin m_currentSkin;
    /// <summary>
    /// Holds SkinEnum values cast to int; IsSkinOpen checks membership and every change made here
    /// is written back with GameSave.SetOpenSkins.
    /// </summary>
    private List<int> m_openSkinIndex = new List<int>();
    private Ragdoll m_ragdoll;
    private Animator m_openSkinAnim;

    public const bool ANDROID_BLOOD_VERSION = true;
    /// <summary>
    /// Rolling buffer of the most recently typed characters, trimmed to at most 10 in Update.
    /// </summary>
    private string m_chitLenght = string.Empty;

    private static SkinManager m_instance = null;

    #region MonoBehaviour
    void Start ()
    {
        // The first SkinManager becomes the singleton and any later one destroys its GameObject;
        // Destroy is deferred to the end of the frame, so the rest of Start still runs for the
        // duplicate.
        if (m_instance == null) 
        {
            m_instance = this;
        } 
        else 
        {
            Destroy (gameObject);
        }
        m_openSkinIndex = GameSave.GetOpenSkins ();

        // An empty save makes LogSkin the only unlocked skin; this list is not written back to the
        // save here.
        if (m_openSkinIndex.Count == 0) 
        {
            m_currentSkinType = SkinEnum.LogSkin;
            m_openSkinIndex.Add ((int)SkinEnum.LogSkin);
        }
        m_currentSkinType = SkinEnum.LogSkin;
        // Uses the saved skin only if it is unlocked, otherwise falls back to Dummy: a save naming
        // Robot with only LogSkin unlocked yields Dummy.
        m_currentSkinType = IsSkinOpen((SkinEnum)GameSave.GetCurrentSkin()) ? (SkinEnum)GameSave.GetCurrentSkin() : SkinEnum.Dummy;
    }

    void Update()
    {
        // Debug-only shortcuts: R, Z and D unlock Robot, Zombi and Dummy through OpenSkin, which
        // ignores skins already unlocked.
        if (Debug.isDebugBuild)
        {
            if ( Input.GetKeyDown( KeyCode.R ))
            {
                OpenSkin(SkinEnum.Robot);
            }
            if ( Input.GetKeyDown( KeyCode.Z ))
            {
                OpenSkin(SkinEnum.Zombi);
            }
            if ( Input.GetKeyDown( KeyCode.D))
            {
                OpenSkin(SkinEnum.Dummy);
            }
            if (Input.anyKey) 
            {
                m_chitLenght += Input.inputString;
                // Keeps only the last 10 characters; for example "xxcleanskins" (12 characters)
                // loses its first 2 and becomes "cleanskins".
                if (m_chitLenght.Length >10) 
                {
                    m_chitLenght = m_chitLenght.Remove(0, m_chitLenght.Length - 10);
                }
                // Resets the unlocks to LogSkin alone and saves them; the skin type changes but is
                // not applied to the ragdoll until SetSkin or SetCurrentSkin runs.
                if (m_chitLenght.Contains("cleanskins")) 
                {
                    m_openSkinIndex.Clear();
                    m_currentSkinType = SkinEnum.LogSkin;
                    m_openSkinIndex.Add ((int)SkinEnum.LogSkin);
                    GameSave.SetOpenSkins(m_openSkinIndex);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Looks up the Skin for the type and passes it to every ragdoll part that has a SkinSwitcher;
    /// the switchers only store it and draw it on their next LateUpdate.
    /// </summary>
    public void SetSkin ( SkinEnum _skinId )
    {
        m_ragdoll = Game.instance.GetRagdoll ();
		m_currentSkinType = _skinId;
        m_currentSkin = m_skins.Find(x => x.type == m_currentSkinType);

        // Each part is checked for its own SkinSwitcher, and parts without one are skipped.
        List<RagdollPart> ragdollParts = m_ragdoll.GetPartsOfRagdoll (true);

        for (int i = 0; i < ragdollParts.Count; i++) 
        {
            if (ragdollParts [i].GetComponent<SkinSwitcher>() != null) 
            {
                ragdollParts [i].GetComponent<SkinSwitcher>().SetSkin ( m_currentSkin );
            }
        }
        // Runs after m_currentSkin is assigned, so HelmetManager sees the new skin through the
        // skin property.
        HelmetManager.instance.SetHelmetShowing ();

        // Only this path saves the current skin; SetSkinInDoor does not.
        GameSave.SetCurrentSkin ((int)m_currentSkinType);
		// Zombi sets the ragdoll number to grey (176/255 on each channel); other skins leave the
		// number colour as it is here.
		if (m_currentSkinType == SkinEnum.Zombi) 
        {
			m_ragdoll.SetNumberColor (new Color (176f / 255f, 176f / 255f, 176f / 255f));
		}
    }

    /// <summary>
    /// Already-unlocked skins return early, so no save and no popup happen for duplicates.
    /// </summary>
    public void OpenSkin ( SkinEnum _skinType )
    {
        if (IsSkinOpen (_skinType)) 
        {
            return;
        }
        m_openSkinIndex.Add ((int)_skinType);
        GameSave.SetOpenSkins (m_openSkinIndex);

        // The popup is parented to the object named "Canvas"; a second unlock before the first
        // popup is gone overwrites m_openSkinAnim, and each coroutine keeps its own copy.
        m_openSkinAnim = Instantiate (m_openSkinPref, GameObject.Find ("Canvas").transform).GetComponent<Animator> ();
        StartCoroutine (HideOpenSkin ());
    }

    /// <summary>
    /// Applies the skin to the twelve fixed children "GameObject" through "GameObject (11)" under a
    /// fixed path in the door background, then colours child 11's number text.
    /// </summary>
    private void SetSkinInDoor ( SkinEnum _skinId )
    {
        m_currentSkinType = _skinId;
        m_currentSkin = m_skins.Find (x => x.type == m_currentSkinType);

        GameObject door = GameObject.Find ("GameBackground").transform.Find ("door").Find ("holder").Find ("border").Find ("body").gameObject;
        door.transform.Find ("GameObject").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (1)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (2)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (3)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (4)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (5)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (6)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (7)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (8)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (9)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (10)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);
        door.transform.Find ("GameObject (11)").GetComponent<SkinSwitcher> ().SetSkin (m_currentSkin);

        HelmetManager.instance.SetHelmetShowing ();

        // Zombi gets grey (176/255 on each channel) and every other skin gets dark blue (53, 67,
        // 107 over 255), so switching away from Zombi restores the blue.
        if (m_currentSkinType == SkinEnum.Zombi) 
        {
            door.transform.Find ("GameObject (11)").Find ("number").GetComponent<TextMesh> ().color = new Color(176f/255f, 176f/255f, 176f/255f);
        }
        else
        {
            door.transform.Find ("GameObject (11)").Find ("number").GetComponent<TextMesh> ().color = new Color(53f/255f, 67f/255f, 107f/255f);
        }


    }

    /// <summary>
    /// Copies the animator to a local first, so a later OpenSkin that replaces m_openSkinAnim does
    /// not redirect this coroutine. The popup is visible for 1 s, gets the "hide" trigger, and is
    /// destroyed 1 s later.
    /// </summary>
    IEnumerator HideOpenSkin()
    {
        Animator anim = m_openSkinAnim;
        yield return new WaitForSeconds( 1f );
        anim.SetTrigger("hide");
        yield return new WaitForSeconds ( 1f );
        Destroy ( anim.gameObject );
        // Clears the field only if no newer popup has replaced it.
        if (m_openSkinAnim == anim)
        {
            m_openSkinAnim = null;
        }
    }

    /// <summary>
    /// Reapplies the stored skin type, either to the door display or to the game ragdoll.
    /// </summary>
    public void SetCurrentSkin ( bool _inDoor )
    {
        if (_inDoor) 
        {
            SetSkinInDoor (m_currentSkinType);
        } 
        else 
        {
            SetSkin (m_currentSkinType);
        }
    }


    public bool IsSkinOpen ( SkinEnum _skinType )
    {
        // A linear search of the unlocked list that is true when the enum's int value is present.
        return m_openSkinIndex.IndexOf ( (int)_skinType ) > -1 ? true : false;
    }

    public SkinEnum skinType
    {
        get
        {
            return m_currentSkinType;
        }
    }

    /// <summary>
    /// Read each frame by SkinSwitcher and SpikalityWordBloodSwitcher; null until a skin has been
    /// applied.
    /// </summary>
    public Skin skin
    {
        get
        {
            return m_currentSkin;
        }
    }

    public static SkinManager instance
    {
        get
        {
            return m_instance;
        }
    }
}
