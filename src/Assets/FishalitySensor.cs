/*
 * Captures ragdoll parts that collide with this sensor and bounces the sensor off walls. A
 * Player-tagged body that is not already listed has its first contact point stored and is
 * reparented to this object's grandparent. Its colliders and physics simulation are turned off,
 * and it is added to m_connectedBodies, with blood and a hit sound. A "walls" collision hands the
 * contact normal and the wall bounds' center to the parent MFishality's ChangeVelocity. Contacts
 * and bodies are appended in the same branch, so GetContactPoint(i) and GetBody(i) describe the
 * same part.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishalitySensor : MonoBehaviour
{
    private List<FixedJoint2D> m_joints = new List<FixedJoint2D>();
    private List<Vector3> m_contacts = new List<Vector3>();
    private List<RagdollPart> m_connectedBodies = new List<RagdollPart>();
    private MFishality m_fishality;
	private AudioSource m_audioSource;
    void Start()
    {
        m_fishality = GetComponentInParent<MFishality>();
		//Play inflate sound
		m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
		// The inflate sound starts as soon as the sensor exists.
		SoundManager.PlaySoundWeapon(m_audioSource,WeaponSoundType.FISHALITY_INFLATE,1f,true,true);
    }

    private void Update()
    {
    }
    public FixedJoint2D GetJoint(int index)
    {
        return m_joints[index];
    }
    public Vector3 GetContactPoint(int index)
    {
        return m_contacts[index];
    }
    public RagdollPart GetBody(int index)
    {
        return m_connectedBodies[index];
    }

    private void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision.gameObject.tag == "Player")
		{
			bool connect = true;
			for(int i=0; i<m_joints.Count; i++)
            {
                if (m_joints[i].connectedBody == collision.gameObject.GetComponent<Rigidbody2D>())
                    connect = false;
            }
			if(connect == true)
			{
				// The buffer holds up to ten contacts, but only the first one is used.
				ContactPoint2D[] contacts = new ContactPoint2D[10];
            	collision.GetContacts(contacts);
				m_contacts.Add(contacts[0].point);

                // Once reparented, with its colliders and simulation off, the part no longer
                // reacts to physics and is carried along by the transform hierarchy.
                collision.gameObject.transform.SetParent(transform.parent.parent);
                Collider2D[] colliders = collision.gameObject.GetComponents<Collider2D>();
                for (int i = 0; i < colliders.Length; i++)
                    colliders[i].enabled = false;
                collision.gameObject.GetComponent<Rigidbody2D>().simulated = false;
                m_connectedBodies.Add(collision.gameObject.GetComponent<RagdollPart>());

				SoundManager.PlaySoundWeapon(m_audioSource,WeaponSoundType.WHEEL_ATTACK,0.4f,true,true);

				//Add blood
				for(int i=0; i<3; i++)
				{
					// Three sprays, each rotated by a random whole angle from -45 to 44 degrees
					// away from up, because the integer Range excludes its upper bound.
					DecalManager.instance.SpawnAllBlood(null,collision.gameObject.transform.position,Quaternion.Euler(0f,0f,Random.Range(-45,45))*Vector3.up, 1,true,true);
				}
			}
        }
		if(collision.gameObject.tag=="walls")
		{
			//Collide with wall or other stuff then change velocity
            ContactPoint2D[] contactPoints = new ContactPoint2D[10];
            collision.GetContacts(contactPoints);
            m_fishality.ChangeVelocity(contactPoints[0].normal,collision.collider.bounds.center);
            Debug.DrawLine(contactPoints[0].point,contactPoints[0].point+contactPoints[0].normal);
			SoundManager.PlayFishBounce(m_audioSource,0.5f);
		}
        
    }
    private void OnDestroy()
	{
		StopAllCoroutines();
	}
    public int jointCount
    {
        get { return m_joints.Count; }
    }
    public int bodyCount
    {
        get { return m_connectedBodies.Count;}
    }
}
