/*
 * Casts a 2D ray of fixed length from the object's position along its local right axis, reversed
 * when the world x scale is negative, and draws that axis as an editor gizmo.
 */
using UnityEngine;

public class RaycastTarget : MonoBehaviour
{
    public Color color;
    public LayerMask layerMask;
    public float length;

    public RaycastHit2D Raycast2D()
    {
        Vector3 origin = transform.position;
        // Mathf.Sign returns 1 for zero, so only a negative x scale reverses the ray.
        Vector3 dir = transform.TransformDirection(Vector3.right) * Mathf.Sign(transform.lossyScale.x);
        return Physics2D.Raycast(origin, dir, length, layerMask);
    }

    public RaycastHit2D Raycast2D(LayerMask layerMask)
    {
        Vector3 origin = transform.position;
        Vector3 dir = transform.TransformDirection(Vector3.right) * Mathf.Sign(transform.lossyScale.x);
        return Physics2D.Raycast(origin, dir, length, layerMask);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = color;
        Gizmos.DrawRay(transform.position, transform.TransformDirection(Vector3.right) * length);
    }
}
