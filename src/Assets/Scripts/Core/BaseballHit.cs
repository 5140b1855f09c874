/*
 * Kicks a baseball that enters or stays in this trigger, and pushes it along while the player may
 * escort it. A kick lands only inside a window that SetIsKicking opens and FixedUpdate closes
 * after MaxWaitForKickTimer. SetIsBlocking and a grace timer suppress hits. SetIsCharging drives
 * chargingTimer, which scales the impulse and fills the charge indicator, and DoHit clears it
 * after applying the delayed impulse.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;

public class BaseballHit : MonoBehaviour {

	/// <summary>
	/// Base impulse. The applied impulse is HitForce times (chargingTimer + 1), so an uncharged
	/// kick still uses the full HitForce.
	/// </summary>
	public float HitForce = 10f;
	public float HitGraceTime = 0.5f;
	[FormerlySerializedAs("MaxBlockingTimer")]
	public float MaxChargingTimer = 3f;
    /// <summary>
    /// Seconds the kick window stays open before FixedUpdate closes it.
    /// </summary>
    public float MaxWaitForKickTimer = 0.5f;
    public ParticleSystem BaseballHitParticle;
    public float BaseballHitParticleBaseSize = 2f; 
    
    public bool AutoKick = false;
    
    public float EscortForce = 1f;

    public TargetIndicator TargetIndicator;
	[FormerlySerializedAs("KickIndicator")]
    public KickIndicator ChargeIndicator;
	public PlayerLogic PlayerLogic;
	
	/// <summary>
	/// Counts down every physics step and keeps going below zero; a hit is allowed only once it is
	/// zero or less.
	/// </summary>
	private float hitGraceTimer;
	private float chargingTimer;

    /// <summary>
    /// True while a kick may land. TriggerEscort also checks it, so the ball is not pushed during a
    /// kick.
    /// </summary>
    private bool waitForKick;
    private float waitForKickTimer;
	
	private bool isBlocking;

	private bool isCharging;

	private void Start ()
    {
		hitGraceTimer = 0f;
    }

	private void Hit (Rigidbody2D ballBody, Vector2 direction)
    {
        StartCoroutine(DoHit(ballBody, direction));
	}

    IEnumerator DoHit(Rigidbody2D ballBody, Vector2 direction)
    {
        // The impulse waits until the end of the frame, so PlayerLogic.Kick and IsKicked have
        // already read chargingTimer before this reset clears it.
        yield return new WaitForEndOfFrame();
        
        // With HitForce 10 and chargingTimer 1.5, the impulse is 25 along direction.
        ballBody.AddForce(direction * (HitForce * (chargingTimer + 1f)), ForceMode2D.Impulse);

        chargingTimer = 0f;
    }
	
	void OnTriggerEnter2D (Collider2D other)
    {
		TriggerHit (other);
	}
	
	void OnTriggerStay2D (Collider2D other)
    {
		TriggerHit (other);
        TriggerEscort(other);
	}

	private void TriggerEscort(Collider2D other)
	{
        if (waitForKick)
        {
            // Avoid hitting twice
            return;
        }

        if (!PlayerLogic.CanEscort())
        {
            return;
        }
        
		if (!other.CompareTag("Baseball"))
        {
			return;
		}
		
		// The Baseball component is found under the collider's parent, so the tagged collider must
		// sit beneath such an object.
		var ball = other.transform.parent.GetComponentInChildren<Baseball>();

        Vector2 direction = PlayerLogic.IsFacingLeft() ? Vector2.left : Vector2.right;

		Escort(ball.Body, direction);
	}

	void Escort(Rigidbody2D ballBody, Vector2 direction)
	{
		// This continuous force is reapplied on every OnTriggerStay2D step, so the push builds
		// while the ball stays inside.
		ballBody.AddForce(direction * EscortForce, ForceMode2D.Force);
	}
	
	void TriggerHit (Collider2D other)
    {
		if (hitGraceTimer > 0)
        {
			return;
		}

        if (!waitForKick)
        {
            return;
        }
        
		if (isBlocking)
        {
			return;
		}

		if (!other.CompareTag("Baseball"))
        {
			return;
		}
        
        // Restarting the window timer keeps the window open a full MaxWaitForKickTimer after this
        // hit.
        waitForKick = true;
        waitForKickTimer = 0f;
		
		var ball = other.transform.parent.GetComponentInChildren<Baseball>();
		
		PlayerLogic.Kick(chargingTimer, ball.KnockBackFactor);
		ball.IsKicked(PlayerLogic, chargingTimer);

		Vector2 kickDirection = TargetIndicator.KickDirection;
		
		Vector2 playerDirection = PlayerLogic.IsFacingLeft() ? Vector2.left : Vector2.right;
		playerDirection.y = 1f;

		// The component-wise product keeps y and mirrors x to the facing side. For example,
		// KickDirection (0.6, 0.8) while facing left becomes (-0.6, 0.8).
		kickDirection *= playerDirection;
		
		Hit(ball.Body, kickDirection);
		
		hitGraceTimer = HitGraceTime;
	}
	
	float Normalize (float value, float min, float max)
    {
		return (value - min) / (max - min);
	}
	
	void FixedUpdate ()
    {
		hitGraceTimer -= Time.fixedDeltaTime;

		if (isCharging)
        {
			// Charge rises at 4 per second and drains at 8 per second. With the default max of 3,
			// filling takes 0.75 s and emptying takes 0.375 s.
			chargingTimer += Time.fixedDeltaTime * 4f;
		}
		else
        {
			chargingTimer -= Time.fixedDeltaTime * 8f;
        }
		
		chargingTimer = Mathf.Clamp(chargingTimer, 0f, MaxChargingTimer);

		// Given as a percent of the max, so 1.5 of 3 gives 50.
		ChargeIndicator.UpdatePercentFilled(((chargingTimer / MaxChargingTimer) * 100f));

        if (waitForKick)
        {
            waitForKickTimer += Time.fixedDeltaTime;
        }
        else
        {
            waitForKickTimer = 0f;
        }
        
        // With AutoKick set, the window closes here but reopens a few lines below.
        if (waitForKickTimer >= MaxWaitForKickTimer)
        {
            waitForKick = false;
            waitForKickTimer = 0f;
        }

        if (AutoKick)
        {
            waitForKick = true;
        }
	}

    public void SetIsKicking(bool isKicking)
    {
        waitForKick = isKicking;

        if (AutoKick)
        {
            waitForKick = true;
        }
    }

    public void SetIsBlocking (bool isBlocking)
    {
		this.isBlocking = isBlocking;
	}

    public AudioSource KickAudioSource;
    public void KickImpactAnimationEvent(float lastChargeFactor)
    {
        // The particle grows with charge but never below its base size. A factor of 4 gives 2, so
        // the size is 4 at the default base; a factor of 1 gives 0.5, which is raised to 1.
        lastChargeFactor = Mathf.Max(1f, lastChargeFactor / 2f);
        var main = BaseballHitParticle.main;
        main.startSize = BaseballHitParticleBaseSize * lastChargeFactor;
        BaseballHitParticle.Play();

        if (!KickAudioSource.isPlaying)
            KickAudioSource.Play();
    }

	public void SetIsCharging(bool isCharging)
	{
		this.isCharging = isCharging;
	}
}
