/*
 * Base enemy that counts time spent in its current state, faces and moves left or right, and loses
 * one health per hit; at zero health it swaps itself for a death prefab. It starts in HANG;
 * SetAlive sets ALIVE and fires the "Alive" animator trigger, and Jump moves only an ALIVE enemy
 * to ATTACK, each resetting stateTime.
 */
using UnityEngine;
using PartaGames.Injection;

public class Enemy : BaseCharacterLogic
{
    public enum EnemyState
    {
        HANG,
        ALIVE,
        DEAD,
        ATTACK
    }

    public float gravity = -25f;
    public float runSpeed = 8f;
    public float groundDamping = 20f;
    public float inAirDamping = 5f;
    public float jumpHeight = 3f;
    public GameObject deathPrefab;

    public int startingHealth = 1;

    public Vector3 scale = new Vector3(1, 1, 1);

    [GetComponent]
    protected Animator _animator;
    protected float normalizedHorizontalSpeed = 0;
    protected Vector3 _velocity;
    protected EnemyState state;

    protected int health;
    protected float stateTime;

    protected void Awake()
    {
        this.Inject();
        normalizedHorizontalSpeed = -1;
        health = startingHealth;
        state = EnemyState.HANG;
    }

    protected virtual void Update()
    {
        stateTime += Time.deltaTime;
        // This is rewritten every frame, so a Flip shows from the next Update on.
        transform.localScale = scale;
    }

    protected void Flip()
    {
        scale = new Vector3(-scale.x, scale.y, scale.z);
        // Toggles between -1 and 1; any other value, such as 0, becomes -1.
        if (normalizedHorizontalSpeed == -1) normalizedHorizontalSpeed = 1;
        else normalizedHorizontalSpeed = -1;
    }

    public void TakeDamage()
    {
        health -= 1;
        // The DEAD check keeps later hits from spawning a second death prefab; with startingHealth
        // 3, the third hit kills.
        if (health < 1 && state != EnemyState.DEAD)
        {
            SetDead();
        }
    }

    public override void TakeDamage(Vector3 damageDir, int damage, bool passOut, bool freezeFrame)
    {
        // Direction, amount and flags are ignored, so every hit costs exactly one health.
        TakeDamage();
    }

    public void SetDead()
    {
        state = EnemyState.DEAD;
        Instantiate(deathPrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
        stateTime = 0;
    }

    public void SetAlive()
    {
        state = EnemyState.ALIVE;
        stateTime = 0;

        _animator.SetTrigger("Alive");
    }

    public virtual void Jump(bool jumpDirRight = false)
    {
        if (state != EnemyState.ALIVE)
            return;
        state = EnemyState.ATTACK;
        stateTime = 0;
    }
}
