/*
 * While the body's speed is at least 10, a frame-scaled upward force is added to it each frame.
 */
using UnityEngine;

public class BoomerangForce : MonoBehaviour
{
    public Rigidbody2D Body;
    public float BoomerangForceAmount;

    private void LateUpdate()
    {
        if (Body.velocity.magnitude >= 10f)
        {
            Body.AddForce(Vector2.up * (Time.deltaTime * BoomerangForceAmount), ForceMode2D.Force);
        }
    }
}
