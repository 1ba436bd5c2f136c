/*
 * Drives one input prompt whose state (WAITING, READY, FAILED or COMPLETED) is mirrored to the
 * Animator's "state" integer. Held-type prompts use the children "circ" and "bg". Pressing
 * detaches the circle at the MGuillotinality center, and Update shrinks bg as the gap between
 * circle and prompt grows; a full gap completes the prompt. Releasing early fails the prompt and
 * calls StopReady. The MGuillotinality is taken from three parents up.
 */
using UnityEngine;

public class GuillotinalityAction : MonoBehaviour
{
	public const int WAITING = 1;
	public const int READY = 2;
	public const int FAILED = 3;
	public const int COMPLETED = 4;
	int m_state;
	SpriteRenderer m_sprite;
	public MGuillotinalitySkeletonAnim m_skeletonType;
	public bool m_isHeldType;
	bool m_keyDown = false;

	Transform m_circ;
	Transform m_bg;

	MGuillotinality m_fatality;
	Animator m_anim;

	public int m_nextCrowdLvl = -1;
	// Start is called before the first frame update
	void Start()
	{
		m_sprite = GetComponent<SpriteRenderer>();
		m_fatality = transform.parent.parent.parent.GetComponent<MGuillotinality>();

		m_anim = transform.GetComponent<Animator>();

		if(m_isHeldType == true)
		{
			m_circ = transform.Find("circ");
			m_sprite = m_circ.GetComponent<SpriteRenderer>();
			m_anim = m_circ.GetComponent<Animator>();
			m_bg = transform.Find("bg");
		}
		SetState(WAITING);
	}
	
	// Update is called once per frame
	void Update()
	{
		
		if(m_isHeldType==true)
		{
			if(m_keyDown==true)
			{
				// The gap is measured in the prompt's scaled units: a gap of 0.25 gives bg an x
				// scale of -0.75, and a gap of 1 or more gives 0 and completes the prompt.
				float dist = (m_circ.transform.position.x - transform.position.x)/transform.localScale.x/transform.parent.localScale.x;
				dist = 1-dist;
				if(dist>1)
					dist = 1;
				if(dist<0)
					dist = 0;

				m_bg.transform.localScale = new Vector3(-dist,m_bg.transform.localScale.y,1);

				if(dist==0)
				{
					SetState(COMPLETED);
					m_keyDown = false;
				}
			}
		}
	}
	public void SetState(int state)
	{
		m_state = state;
		
		m_anim.SetInteger("state",state);
		switch (m_state)
		{
			case WAITING:
				break;
			case READY:
				if (m_bg != null)
					m_bg.GetComponent<SpriteRenderer>().color = new Color(0f, 1, 0f);
				break;
			case FAILED:
				if (m_bg != null)
					m_bg.GetComponent<SpriteRenderer>().color = new Color(1, 0f, 0f);
				break;
			case COMPLETED:
				// For held prompts m_sprite is the circle's renderer, so completion hides the
				// circle.
				m_sprite.enabled = false;
				break;
		}
	}
	public bool canBePicked
	{
		get {return m_state==WAITING;}
	}
	public MGuillotinalitySkeletonAnim skeletonAnimType
	{
		get {return m_skeletonType;}
	}
	public void KeyDown(bool flag)
	{
		// Non-held prompts and failed prompts ignore key changes.
		if(m_isHeldType==true && m_state!=FAILED)
		{

			//if key was up and down now
			if (m_keyDown == false && flag==true)
			{
				//make circle indepentent
				m_circ.parent = null;
				m_circ.position = m_fatality.GetCenterPos();
			}
			//if key was down and up now
			if (m_keyDown == true && flag == false)
			{
				//make rotate circle again
				m_circ.parent = transform;
				SetState(FAILED);
				m_fatality.StopReady();
			}
			m_keyDown = flag;
		}
	}
	public bool isInHeld()
	{
		return m_keyDown && m_isHeldType;
	}
	public bool isFailed()
	{
		return m_state == FAILED;
	}
	public bool isCompleted()
	{
		return m_state == COMPLETED;
	}
	private void OnDestroy()
	{
		if (m_circ != null)
		{
			// The detached circle is no longer a child, so it has to be destroyed separately.
			Destroy(m_circ.gameObject);
		}
	}
}
