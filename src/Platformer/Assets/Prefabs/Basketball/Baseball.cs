/*
 * A 2D physics ball that hangs kinematic until an animation event releases it, which follows the
 * warmup timer reaching zero and triggering the drop animation. Until a player touches it, each
 * physics step clears its sideways motion and spin so it falls straight. Collisions record the
 * last player and play a bounce sound with particles, and leaving through a level limit has its
 * spawner respawn and drop it. A kick stops it, freezes it briefly and, for a moment after, turns
 * off ball-player collisions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Baseball : MonoBehaviour
{
    public Rigidbody2D Body { get; private set; }
    public AudioSource AudioSource;
    public ParticleSystem GroundHitParticle;
    public Animator MasterHandAnimator;

    /// <summary>
    /// Seconds since the last bounce sound attempt; it throttles sounds to at most one per 0.1 s.
    /// </summary>
    private float ballBounceSoundTime = 0f;
    private bool hasBeenTouched;
    private bool isFreezing;

    private float originalTrailTime;
    /// <summary>
    /// Seconds since the last kick; it starts at 0.1 so ball-player collisions stay on before any
    /// kick.
    /// </summary>
    private float stateTime = 0.1f;
    public TrailRenderer Trail;
    public PlayerLogic LastTouchedPlayer { get; set; }

    public float KnockBackFactor = 1f;

    private void Awake()
    {
        Body = GetComponent<Rigidbody2D>();
        // Kinematic means gravity does not move it until EnableBallAnimationEvent releases it.
        Body.isKinematic = true;

        this.originalTrailTime = this.Trail.time;
        this.hasBeenTouched = false;
    }



    private void OnEnable()
    {
        MatchLogic.OnWarmupTimerChange += OnWarmupTimerChange;
    }

    private void OnDisable()
    {
        MatchLogic.OnWarmupTimerChange -= OnWarmupTimerChange;
    }

    public void FixedUpdate()
    {
        // While frozen, none of the timers advance, so the post-kick window only starts counting
        // after the freeze ends.
        if (isFreezing) return;

        ballBounceSoundTime += Time.fixedDeltaTime;
        stateTime += Time.fixedDeltaTime;
        // With a 0.02 s step, the first step after a freeze gives stateTime 0.02 and skips player
        // collisions. This setting covers the whole layer pair, not just this ball.
        if(stateTime <= 0.02f)
        {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Baseball"), LayerMask.NameToLayer("Player"), true);
        }
        else
        {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Baseball"), LayerMask.NameToLayer("Player"), false);
        }

        if (Body.velocity.magnitude <= 1f)
        {
            // The trail fades only at low speed: at a 0.02 s step it loses 8% of its time per
            // step.
            Trail.time = Mathf.Lerp(Trail.time, 0f, 4f * Time.fixedDeltaTime);
        }
        else
        {
            Trail.time = originalTrailTime;
        }

        // Until touched, only vertical velocity survives.
        if(!this.hasBeenTouched)
        {
            this.Body.velocity = new Vector2(0f, this.Body.velocity.y);
            this.Body.angularVelocity = 0f;
            this.Body.rotation = 0f;
        }
    }

    public void OnWarmupTimerChange(int timer)
    {
        if (timer <= 0)
        {
            // The current-state check stops the trigger from firing again while the drop is
            // playing.
            if (!this.MasterHandAnimator.GetCurrentAnimatorStateInfo(0).IsName("MasterHand_DropBall"))
            {
                this.MasterHandAnimator.SetTrigger("DropBall");
            }
        }
    }

    public void EnableBallAnimationEvent()
    {
        if (this.Body.isKinematic)
        {
            this.Body.isKinematic = false;
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Mark that it has already touched the ball
        if (other.transform.CompareTag("Player"))
        {
            this.hasBeenTouched = true;
            var p = other.transform.GetComponent<PlayerLogic>();
            LastTouchedPlayer = p;
        }

        // The timer resets even when audio is already playing, so a skipped sound still starts a
        // new 0.1 s wait.
        if (Body.velocity.magnitude >= 2f && ballBounceSoundTime > 0.1f)
        {
            ballBounceSoundTime = 0f;
            if (!AudioSource.isPlaying)
            {
                AudioSource.PlayOneShot(AudioSource.clip);
                Vector2 pos = other.GetContact(0).point;


                GroundHitParticle.transform.position = pos;
                GroundHitParticle.Play();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("LevelLimits"))
        {
            OutOfBounds();
        }
    }

    private void OutOfBounds()
    {
        SingletonBehaviour<Screenshake>.Instance.ScreenShake(0.1f, 0.05f);
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.BallOutOfBounds);

        // Only the spawner whose instance is this object respawns and drops it.
        foreach(var spawner in FindObjectsOfType<BallObjectSpawner>())
        {
            if(spawner.SpawnedObjectInstance == this.gameObject)
            {
                spawner.RespawnObject();
                spawner.DropBall();
                break;
            }
        }
    }

    public void IsKicked(PlayerLogic touchedPlayer, float blockingTimer)
    {
       
            this.hasBeenTouched = true;
            this.LastTouchedPlayer = touchedPlayer;
            // Restarts the window in which player collisions are ignored.
            this.stateTime = 0f;
            this.Body.velocity = Vector2.zero;
            this.Body.angularVelocity = 0f;
            // For example, a blockingTimer of 1 freezes for 0.05 × 2 = 0.1 s.
            this.Freeze(0.05f * (blockingTimer + 1f));
        
    }

    public void Freeze(float freezeTime)
    {
        StartCoroutine(DoFreeze(freezeTime));
    }

    private IEnumerator DoFreeze(float freezeTime)
    {
        isFreezing = true;
        // Turning simulation off halts all physics and collisions until the wait ends.
        Body.simulated = false;
        yield return new WaitForSeconds(freezeTime);

        Body.simulated = true;
        isFreezing = false;
    }
}
