/*
 * Pins a target transform to a point carried by this object. The target's joint anchor is recorded
 * in this object's local space, and on every physics step while active the target is moved so that
 * its anchor lands back on that point.
 */
using UnityEngine;

public class RagdollPartPositionHelper : MonoBehaviour {
	public Transform m_targetTransform;
	public bool m_active;

	public Vector3 m_targetTransformLocalPos = Vector3.zero;
	public Vector3 m_targetPosOffset = Vector3.zero;

	[SerializeField]private Vector3 m_worldPos = Vector3.zero;

	void Start() {
		if (m_targetTransform != null) {
			this.UpdateJointPos();
		}
	}

	/// <summary>
	/// Reads the anchor of a HingeJoint2D, then of a FixedJoint2D, on the target; if both exist the
	/// fixed joint's anchor wins because it is read last.
	/// </summary>
	public void UpdateJointPos(){
		HingeJoint2D d = m_targetTransform.GetComponent<HingeJoint2D> ();
		if (d != null) {
			m_targetPosOffset = d.anchor;
			m_targetTransformLocalPos = transform.InverseTransformPoint(m_targetTransform.TransformPoint(this.m_targetPosOffset));
		}
		FixedJoint2D f = m_targetTransform.GetComponent<FixedJoint2D> ();
		if (f != null) {
			m_targetPosOffset = f.anchor;
			m_targetTransformLocalPos = transform.InverseTransformPoint(m_targetTransform.TransformPoint(this.m_targetPosOffset));
		}
	}

	void FixedUpdate() {
		if (this.m_active) {
			if (m_targetTransform.GetComponent<RagdollPart>() == null || !m_targetTransform.GetComponent<RagdollPart>().isDead) {
				this.m_worldPos = transform.TransformPoint (m_targetTransformLocalPos);
				// Subtracting the target's anchor, turned into a world-space vector, gives the
				// target position that puts its anchor on the pinned point; dead ragdoll parts are
				// left free.
				Vector3 b = m_targetTransform.TransformVector (m_targetPosOffset);
				this.m_worldPos -= b;
				this.m_targetTransform.position = this.m_worldPos;
				DrawCircle (m_worldPos, 0.01f, 20, Color.red);
			}
		}
	}

	public bool active {
		get {
			return this.m_active;
		}
		set {
			this.m_active = value;
		}
	}



	void DrawCircle(Vector3 pos, float radius, int segments, Color color) {
		float angle = 0f;
		float angleSegment = 2 * Mathf.PI / (float)segments;

		for (int i = 0; i < segments; i++) {
			Vector3 v1 = new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f) + pos;
			Vector3 v2 = new Vector3(Mathf.Cos(angle + angleSegment) * radius, Mathf.Sin(angle + angleSegment) * radius, 0f) + pos;

			Debug.DrawLine(v1, v2, color);

			angle += angleSegment;
		}
	}
}
