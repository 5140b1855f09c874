/*
 * Squashes and stretches the object along one axis by the speed of a Rigidbody2D. The other axis
 * shrinks in inverse proportion. Below minVelocity, the scale eases back to the scale recorded in
 * Start.
 */
using UnityEngine;

public class ScaleByVelocity : MonoBehaviour
{
    public enum Axis
    {
        X,
        Y,
    }

    public Axis axis = Axis.Y;
    public float bias = 1f;
    public Rigidbody2D rigidbody;
    public float strength = 1f;

    private Vector2 startScale;
    public float minVelocity = 0.01f;

    private void Start()
    {
        startScale = transform.localScale;
    }

    private void Update()
    {
        var velocity = rigidbody.velocity.magnitude;
        if (velocity < minVelocity)
        {
            // The lerp factor is 5 times deltaTime, so the return to the start scale is a smooth
            // approach rather than a snap.
            transform.localScale = Vector3.Lerp(transform.localScale, startScale, 5f * Time.deltaTime);
            return;
        }

        if (Mathf.Approximately(velocity, 0f))
            return;

        // For example, speed 2, strength 1 and bias 1 give length 3, and a start scale of (1,1)
        // gives a constant scale of about 1.414 / 3 ≈ 0.47.
        float length = velocity * strength + bias;

        // The local scale on the opposite axis of the scaling vertical
        float constantScale = (1f / length) * startScale.magnitude;
        switch (axis)
        {
            case Axis.X:
                transform.localScale =
                    new Vector3(length, constantScale, 1f); // Stretch sprite along the x axis
                break;
            case Axis.Y:
                transform.localScale =
                    new Vector3(constantScale, length, 1f); // Stretch sprite along the y axis
                break;
        }
    }
}
