/*
 * On start, slows game time to one tenth of normal speed.
 */
using UnityEngine;

public class MeldetecScene : MonoBehaviour
{
	void Start()
	{
		Time.timeScale = 0.1f;
	}

	void Update()
	{
	}

	Transform A;
	Transform B;
	Transform P;
}
