/*
 * Destroys its game object once it has lived longer than maxAliveTime seconds of fixed-step time.
 */
using UnityEngine;

public class Decal : MonoBehaviour {

	public float maxAliveTime = .3f;

	private float aliveTime;

	void FixedUpdate()
	{
		aliveTime += Time.fixedDeltaTime;

		if(aliveTime > maxAliveTime)
		{
			Destroy(gameObject);
		}
	}
}
