/*
 * Launches a rocket from the parent Block when a goblin in a jump enters this trigger, but only if
 * the sensor sits on the gravity side of the block's centre.
 */
using UnityEngine;

public class BlockGoblinSensor : MonoBehaviour
{
    private Block m_block;

    // Start is called before the first frame update
    void Start()
    {
        m_block = transform.parent.GetComponent<Block>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "goblin")
        {
            Goblin goblin = collision.gameObject.transform.parent.GetComponent<Goblin>();
            if (goblin.IsInJump())
            {
                Vector3 dirToCenter = transform.position - m_block.GetCenterPos();
                dirToCenter.z = 0;
                   
                Vector3 dir = Physics2D.gravity;

                // A positive dot means the sensor is offset from the centre along gravity; e.g.
                // with gravity pointing down, a sensor below the centre.
                float angle = Vector3.Dot(dirToCenter, dir);
                if (angle > 0)
                {
                    m_block.CreateRocket();
                }

            }
        }
    }
}
