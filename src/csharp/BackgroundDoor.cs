/*
 * Runs a background door whose Animator triggers open and close it, and shows the current ragdoll
 * number on a sign in its hierarchy. Start looks up child objects by fixed names and finds the
 * Game object, so Open depends on Start having run first. The remaining methods forward to Game or
 * the building GUI. CreateRagdoll acts once per opening: its flag is only cleared again by Close.
 */
using UnityEngine;

public class BackgroundDoor : MonoBehaviour
{
	Animator m_anim;
	static int COUNT = 0;
	// Use this for initialization
	void Start ()
	{
		COUNT++;
		m_anim = GetComponent<Animator>();

		Transform log = transform.Find("log");
		
		m_ragdollNumber = transform.Find("body").Find("GameObject (11)").Find("number").GetComponent<RagdollNumber>();
		transform.Find("log").gameObject.SetActive(false);

		m_ragdollNumber.UpdateLayer("Back", 4);

		m_game = GameObject.Find("Game").GetComponent<Game>();
	}

	bool m_ragdollCreated = false;
	
	RagdollNumber m_ragdollNumber;
	public void PushRagdoll()
	{
	}

	Game m_game;
	
	public void Open()
	{
		m_anim = GetComponent<Animator>();
		m_anim.SetTrigger("need_open");

		m_ragdollNumber.UpdateNumber(m_game.GetRagdollNumber());

		HelmetManager.instance.SetCurrentHelmet(true);

		UISounds.OpenRagdollDoor();
	}

	public void Close()
	{
		m_anim.SetTrigger("need_close");

		m_ragdollCreated = false;

		UISounds.CloseRagdollDoor();
	}

	public void DisableWeaponCollider()
	{
		GameObject.Find("Game").GetComponent<Game>().DisableWeaponCollider();
	}

	public void StartGameNow()
	{
	}

	public void ShowStartGameButton()
	{
		// Outside the sandbox the start button needs tutorial step 7; in sandbox or hand mode it
		// always shows, so hand mode may call ShowStartGame twice.
		if (GameSave.GetTutorialProgress() >= 7 && GameMode.GetInSandbox() == false)
		{
			GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI().ShowStartGame();
		}
		
		if (GameMode.GetInSandbox() || GameMode.IsHandMode())
		{
			GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI().ShowStartGame();
		}
	}
	

	public void CreateRagdoll()
	{
		if (m_ragdollCreated == false)
		{
			m_ragdollCreated = true;
			GameObject.Find("Game").GetComponent<Game>().CreateRagdoll();
			transform.Find("log").gameObject.SetActive(false);
		}
	}
}
