using UnityEngine;

//this class is using to create and manage text in fatalities. 
//It creates text object from prefab and has some animation.
public class FatalityText
{
    //Text prefab
    private GameObject m_textPref;
    //Text object
    private GameObject m_text;
    //if text needs to be animated
    private bool m_needUpdateText;
    //if text object is created
    private bool m_isCreated;
    //text's start position
    private Vector3 m_startPos = Vector3.zero;
    //text's end positions
    private Vector3 m_endPos = Vector3.zero;
    //animation speed
    private float m_speed = 10;

    //prefab is needed to create text object
    public FatalityText(GameObject textPref)
    {
        m_textPref = textPref;
    }
    public void Create()
    {
		// Each call makes a new text object; Destroy removes only the latest one.
		FatalitySound.PlayFatalitySound(FatalitySoundType.SHOTGUNALITY_SHOW_TEXT,null);
		m_text = GameObject.Instantiate(m_textPref);
        m_text.transform.position = m_startPos;
        m_text.SetActive(true);
        m_needUpdateText = true;
        m_isCreated = true;
    }
    public void Update()
    {
        if (m_needUpdateText==true)
        {
            Vector3 pos = m_text.transform.position;
            Vector3 vec = m_endPos - m_text.transform.position;
            // Moves 6·deltaTime of the remaining distance each frame. At 60 fps, going from y 7 to
            // 1, the first step is 0.6 units.
            vec *= (6 * Time.deltaTime);
            pos += vec;

            // Snaps to the end once less than 0.05 above it. A text that starts below the end
            // snaps on its first frame.
            if (pos.y - m_endPos.y < 0.05f)
            {
                pos.y = m_endPos.y;
                m_needUpdateText = false;
            }

            m_text.transform.position = pos;
        }
    }
    public bool InPlace()
    {
        // Exact equality works because Update assigns m_endPos.y when it finishes.
        return (m_text.transform.position.y == m_endPos.y);
    }
    public void Destroy()
    {
        GameObject.Destroy(m_text);
    }
    public Vector3 startPos
    {
        get { return m_startPos; }
        set { m_startPos = value; }
    }
    public Vector3 endPoint
    {
        get { return m_endPos; }
        set { m_endPos = value; }
    }
    public float speed
    {
        get { return m_speed; }
        set { m_speed = value; }
    }
    public GameObject text
    {
        get { return m_text; }
    }
    public bool isCreated
    {
        get { return m_isCreated; }
    }
    
}
