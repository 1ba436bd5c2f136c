/*
 * Builds a lightning bolt between child markers A and B from two LightingSegment instances of the
 * prefab, created once by Init either at Start or after m_startDelay seconds. Each Update forwards
 * offset changes to both segments, restarts them through Continue when m_continue turns true,
 * counts down m_stopAfterTime and stops when it runs out unless m_infinite, then passes the
 * continue flag on. Continue starts the second segment later than the first by half the wait time,
 * or by 0.3 of it for singleStrike. AddBranch spawns shorter, dimmer side segments aimed toward B;
 * Regenerate, Stretch and GetEnded act on both main segments.
 */
using UnityEngine;

public class Lighting : MonoBehaviour
{
    public GameObject m_lightingSegmentPrefab;
	GameObject m_mainLighting1;
	GameObject m_mainLighting2;
    public Color m_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public float m_waitTime = 1.0f;
    public float m_branchSizeMultipler = 0.5f;
    public float m_branchColorMultipler = 0.5f;
	public int m_maxBranches = 10;
	public int m_branchChance = 3;
	public float m_startDelay = 0f;

	bool m_currLighting1 = true;

	Vector3 m_A;
    Vector3 m_B;

    public float m_baseSize = 0.2f;
    public float m_offset = 0.1f;
	float m_oldOffset;

	bool m_inited = false;

	public bool m_continue = false;
	bool m_oldContinue = false;

	public float m_maxStopAfterTime = 0.7f;
	float m_stopAfterTime;

	float fadeMultipler = 1f;

	public bool m_infinite;

	public bool singleStrike;
	public bool m_inFatality;

	int m_divideCount;

    void Start()
	{
		// With zero delay Init runs at once; otherwise the Wait coroutine runs it later, and
		// Update does nothing until then.
		if(m_startDelay == 0)
			Init();
		else
			StartCoroutine(Wait(m_startDelay));
	}

	System.Collections.IEnumerator Wait(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Init();
	}

	public void Init(int divCountInSegment = 8)
	{
		// Calls after the first are ignored, so the first call's divide count stays in effect.
		if(m_inited) 
			return;

		m_divideCount = divCountInSegment;

		m_oldOffset = m_offset;

		m_A = gameObject.transform.Find("A").gameObject.transform.localPosition;
		m_B = gameObject.transform.Find("B").gameObject.transform.localPosition;

        float srcDist = Vector3.Distance(m_A, m_B);
		if(srcDist < 1f)
			srcDist = 1f;
		float scr = Mathf.Sqrt(srcDist);

		// Both main segments get identical parameters at depth 1; only the timing set in Continue
		// tells them apart.
		m_mainLighting1 = AddNewSegment(m_A, m_B, 1, m_baseSize, m_offset , m_waitTime, m_color, m_maxBranches, m_branchChance, divCountInSegment);
		m_mainLighting2 = AddNewSegment(m_A, m_B, 1, m_baseSize, m_offset , m_waitTime, m_color, m_maxBranches, m_branchChance, divCountInSegment);
	
		m_inited = true;
	}

    public GameObject AddNewSegment(Vector3 A, Vector3 B, int depth, float size, float offset, float waitTime, Color color, int m_maxBranches, int branchChance, int divCount)
    {
        GameObject obj = Instantiate(m_lightingSegmentPrefab, transform.position, new Quaternion());
		// The divide count is set before Init so the segment is built with it.
		obj.GetComponent<LightingSegment>().SetDivideCount(divCount);
        obj.GetComponent<LightingSegment>().Init(A, B, gameObject.GetComponent<Lighting>(), depth, size, offset, waitTime, color, m_maxBranches, m_branchChance);
        obj.transform.parent = transform;
        obj.transform.rotation = new Quaternion();
        obj.transform.localScale = new Vector3(1,1,1);

		// In fatality the whole new segment hierarchy moves to the fatality layer.
		if(m_inFatality)
			BaseWeapon.SetLayerRecursively(obj, "fatality");
        return obj;
    }

    public GameObject AddBranch(Vector3 C, float size, float offset)
    {
        // The branch aims from C toward B, turned by a random -5 to 5 degrees, and reaches 0.3 to
        // 0.7 of the C-to-B distance; e.g. C 4 units from B gives a branch 1.2 to 2.8 long.
        Vector3 d = m_B - C;

        float posAngle = d.magnitude;
		d.Normalize();
        float posAngle2 = LightingSegment.GetAngle(d);

        float angle = Random.Range(-5f, 5f);

        d = LightingSegment.SetAngle(d, posAngle2 + angle);

		float distance = Random.Range(0.3f, 0.7f);
        d = d * posAngle * distance;

        Vector3 E = C + d;

        // Branches are depth 2, scaled by m_branchSizeMultipler, with half the wait time and every
        // colour channel, alpha included, times m_branchColorMultipler.
        return AddNewSegment(C, E, 2, size * m_branchSizeMultipler, offset, m_waitTime / 2.0f, new Color(m_color.r * m_branchColorMultipler, m_color.g * m_branchColorMultipler, m_color.b * m_branchColorMultipler, m_color.a * m_branchColorMultipler), m_maxBranches, m_branchChance, m_divideCount);
    }
	
	void Update()
	{
		if(m_inited == false)
			return;

		// A runtime offset change re-reads A and B and pushes the new offset to both segments.
		if(m_oldOffset != m_offset)
		{
			m_A = gameObject.transform.Find("A").gameObject.transform.localPosition;
			m_B = gameObject.transform.Find("B").gameObject.transform.localPosition;

        	float srcDist = Vector3.Distance(m_A, m_B);
			if(srcDist < 1f)
				srcDist = 1f;
			float scr = Mathf.Sqrt(srcDist);

			m_mainLighting1.GetComponent<LightingSegment>().SetOffset(m_offset);
			m_mainLighting2.GetComponent<LightingSegment>().SetOffset(m_offset);
			
			m_oldOffset = m_offset;
		}

		// Only a false-to-true change of m_continue restarts the bolt; turning it off reaches the
		// segments through SetNeedContinue below.
		if(m_oldContinue != m_continue)
		{
			m_oldContinue = m_continue;
			if(m_oldContinue)
			{
				Continue(true);
			}
	
		}

		// The countdown runs every frame; once below zero and not infinite, Stop clears m_continue
		// on each frame. With m_maxStopAfterTime 0.7 the bolt stops 0.7 seconds after the last
		// Continue.
		m_stopAfterTime -= Time.deltaTime;
		if(m_stopAfterTime < 0 && m_infinite == false)
		{
			Stop();
		}

		m_mainLighting1.GetComponent<LightingSegment>().SetNeedContinue(m_continue);
		m_mainLighting2.GetComponent<LightingSegment>().SetNeedContinue(m_continue);
		
	}

	public void Continue(bool resetTime)
	{
		m_continue = true;
		// The first segment restarts at time 0 and the second at minus its delay, so it lags; e.g.
		// a wait time of 1 gives a 0.5 lag, or 0.3 with singleStrike.
		m_mainLighting1.GetComponent<LightingSegment>().SetCurrTime(0);
		if(!singleStrike)
		{
			m_mainLighting2.GetComponent<LightingSegment>().SetCurrTime(-m_waitTime / 2.0f);
			m_mainLighting2.GetComponent<LightingSegment>().SetDelayTime(m_waitTime / 2.0f);
		}
		else
		{
			m_mainLighting2.GetComponent<LightingSegment>().SetCurrTime(-m_waitTime * 0.3f);
			m_mainLighting2.GetComponent<LightingSegment>().SetDelayTime(m_waitTime * 0.3f);
		}

		if(m_continue)
		{
			m_stopAfterTime = m_maxStopAfterTime;
		}
	}

	public void Stop()
	{
		m_continue = false;
	}

	public void Regenerate()
	{
		// Re-reads both markers and rebuilds the points of both segments from them.
		m_A = gameObject.transform.Find("A").gameObject.transform.localPosition;
		m_B = gameObject.transform.Find("B").gameObject.transform.localPosition;

		m_mainLighting1.GetComponent<LightingSegment>().RegenerateDots(m_A,m_B);
		m_mainLighting2.GetComponent<LightingSegment>().RegenerateDots(m_A,m_B);
	}

	public void Stretch()
	{
		// Only B is re-read; the segments stretch their existing points toward it.
		m_B = gameObject.transform.Find("B").gameObject.transform.localPosition;
		
		m_mainLighting1.GetComponent<LightingSegment>().StretchDots(m_B);
		m_mainLighting2.GetComponent<LightingSegment>().StretchDots(m_B);
	}

	public bool GetEnded ()
	{
		// True only when both segments exist and both report ended, so false before Init.
		if(m_mainLighting1 != null && m_mainLighting2 != null)
		{
			bool value = m_mainLighting1.GetComponent<LightingSegment>().ended && m_mainLighting2.GetComponent<LightingSegment>().ended;

			return value;
		}
		return false;
	}

	
}
