/*
 * Knocks a colliding baseball away from this object while kicking, which SetIsKicking or AutoKick
 * enables. The impulse has magnitude HitForce along the line from this object to the ball. A grace
 * timer counted down in FixedUpdate stops repeat hits.
 */
using UnityEngine;

public class HeadHit : MonoBehaviour {

	public float HitForce = 10f;
	public float HitGraceTime = 0.5f;
	
	private float hitGraceTimer;
	
	private bool isKicking;

    public bool AutoKick = false;
    
    public ParticleSystem BaseballHitParticle;

	private void Start ()
    {
		hitGraceTimer = 0f;
    }

	private void Hit (Rigidbody2D ballBody, Vector2 direction)
    {
		ballBody.AddForce(direction * HitForce, ForceMode2D.Impulse);

		BaseballHitParticle.Play();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
		TriggerHit (other);
    }

	void TriggerHit (Collision2D other)
    {
		if (hitGraceTimer > 0)
        {
			return;
		}
        
		if (!isKicking)
        {
			return;
		}

		if (!other.gameObject.CompareTag("Baseball"))
        {
			return;
		}
		
		var ball = other.gameObject.GetComponent<Rigidbody2D>();

        Vector3 position = this.transform.position;

        // With the head at (0, 0) and the ball at (3, 4), dividing by 5 gives (0.6, 0.8), so
        // HitForce 10 yields an impulse of (6, 8).
        Vector2 direction = ball.position - new Vector2(position.x, position.y);
		var magnitude = direction.magnitude;
		var normalizedDirection = direction / magnitude;
		
		Hit(ball, normalizedDirection);
		
		hitGraceTimer = HitGraceTime;
	}
	
	float Normalize (float value, float min, float max)
    {
		return (value - min) / (max - min);
	}
	
	void FixedUpdate ()
    {
		hitGraceTimer -= Time.fixedDeltaTime;

        if (AutoKick)
        {
            isKicking = true;
        }
	}

	public void SetIsKicking (bool isKicking)
    {
		this.isKicking = isKicking;

        if (AutoKick)
        {
            this.isKicking = true;
        }
	}
}
