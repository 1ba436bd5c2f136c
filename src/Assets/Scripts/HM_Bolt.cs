/*
 * Pins a copy of the bolt to a ragdoll part under the pointer. Attack raycasts the ragdoll layer
 * at the pointer and, on a hit, charges the price, clones this object and calls EnableJoint on the
 * clone, which stops it tracking touch and hinges it to the hit body. Update destroys the bolt
 * once its joint is gone.
 */
using UnityEngine;

public class HM_Bolt : HM_BaseRangedWeapon
{
    [SerializeField]
    private HingeJoint2D m_joint;

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
    {
		base.Update();

		if( m_joint == null )
		{
			Destroy( gameObject );
		}
    }

	protected override void Attack()
    {
		if( IsCanBeBought() )
		{
			if( !isCanAttack() )
			{
				return;
			}

			Vector3 mousePos = MainCamera.instance.finalCamera.ScreenToWorldPoint( Input.mousePosition );

			mousePos.z = -1;

			int RAGDOLL_MASK = LayerMask.GetMask( "ragdoll" );

			var wallRay = Physics2D.RaycastAll( mousePos, new Vector3( 0, 0, 1f ), 2f, RAGDOLL_MASK );

			if( wallRay.Length > 0 )
			{
				Buy();

				GameObject pike = GameObject.Instantiate( gameObject, transform.position, transform.rotation );

				pike.name = gameObject.name;

				pike.GetComponent<HM_Bolt>().EnableJoint( wallRay[0].rigidbody );
			}
		}

	}

	public void EnableJoint( Rigidbody2D body )
	{
		m_needUpdatePosAndAim = false;

		m_joint.connectedBody = body;
		m_joint.enabled = true;
	}
}
