/*
 * Floating "+ $" popup that counts up from 0 to the amount given to Init while drifting upward,
 * then destroys itself after two seconds. A shadow TextMesh mirrors the text one sorting step
 * behind.
 */
using UnityEngine;

public class BoxMoney : MonoBehaviour {
    private TextMesh m_text;
    private TextMesh m_shadowText;

    private int m_currMoney = 0;
    private int m_money = 500;
    private int m_maxMoney = 500;
    private float m_time = 2.0f;
    private float m_distance = 1.0f;
    
    public void Init(int money) {
        m_money = money;
        m_maxMoney = m_money;
    }

    void Start() {
        m_text = GetComponent<TextMesh>();
        m_shadowText = transform.Find("shadow").GetComponent<TextMesh>();
        HandyFunctions.SetMeshRendererSortingOrder(m_shadowText.GetComponent<MeshRenderer>(), "FX", 999);
        HandyFunctions.SetMeshRendererSortingOrder(m_text.GetComponent<MeshRenderer>(), "FX", 1000);
    }

    void Update() {
        m_time -= Time.deltaTime;
        // Counts faster while much remains. With 500 left and dt 0.016 the step is 32, but below 5
        // it becomes 5, trimmed so the total never passes the maximum. The int cast truncates.
        float moneyReduceTemp = m_money * 4 * Time.deltaTime;
        if(moneyReduceTemp < 5) {
            moneyReduceTemp = 5;
            if(m_currMoney + moneyReduceTemp > m_maxMoney) {
                moneyReduceTemp = m_maxMoney - m_currMoney;
            } 
        }
        m_currMoney += (int)moneyReduceTemp;
        m_money -= (int)moneyReduceTemp;
        // Each frame rises by 70% per second of the remaining distance, so the motion slows as it
        // nears the top.
        float t = m_distance * 0.7f * Time.deltaTime;
        m_distance -= t;
        transform.position += new Vector3(0, t, 0);
        m_text.text = "+ $" + m_currMoney;
        m_shadowText.text = m_text.text;
        if(m_time < 0) {
            Destroy(gameObject);
        }
    }
}
