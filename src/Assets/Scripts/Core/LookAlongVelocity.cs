/*
 * Turns the object so its up axis follows the velocity and cancels spin; moving right at (1, 0)
 * gives a z rotation of -90.
 */
using UnityEngine;

public class LookAlongVelocity : MonoBehaviour
{
	public Rigidbody2D rigidbody;
	public float minVelocity = 0.01f;

	void Update()
	{
		if (this.rigidbody == null) return;
		if (this.rigidbody.velocity.magnitude < this.minVelocity) return;

		this.rigidbody.angularVelocity = 0f;

		var eulerAngles = this.transform.eulerAngles;
		eulerAngles.z = Vector2.SignedAngle(Vector2.up, this.rigidbody.velocity);
		this.transform.eulerAngles = eulerAngles;
	}
}
