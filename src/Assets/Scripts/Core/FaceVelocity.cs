/*
 * Rotates the child sprite to follow the rigidbody's velocity, using the exact angle minus 180
 * degrees above minVelocity. At or below that speed, it snaps to 0 degrees when moving left and to
 * 180 otherwise.
 */
using PartaGames.Injection;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class FaceVelocity : MonoBehaviour
{
    [GetComponent] private Rigidbody2D rb;

    public float minVelocity = 5f;

    private SpriteRenderer sr;
    
    private void Start()
    {
        this.Inject();
        sr = GetComponentInChildren<SpriteRenderer>();
    }

    private void Update()
    {
        Vector2 direction = (rb.velocity).normalized;

        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        if (rb.velocity.magnitude <= minVelocity)
        {
            sr.transform.rotation =
                Quaternion.Euler(0, 0, direction.x < 0f ? 0 : 180);
            return;
        }
        
        sr.transform.rotation = Quaternion.AngleAxis( angle - 180, Vector3.forward);
    }
}
