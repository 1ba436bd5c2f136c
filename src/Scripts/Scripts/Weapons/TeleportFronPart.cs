/*
 * SetAsDungeon moves this object to a fixed offset from its parent.
 */
using UnityEngine;

public class TeleportFronPart : MonoBehaviour
{
	public void SetAsDungeon()
	{
		transform.localPosition = new Vector3(-0.8f, -0.095f, -0.2f);
	}
}
