/*
 * Match goal that registers with MatchLogic, and on its first Baseball hit hides its sprite, plays
 * explosion and sound, and freezes the ball.
 */
using UnityEngine;

public class Target : MonoBehaviour, MatchLogic.MatchEndCondition
{
    public ParticleSystem TargetExplosion;
    public SpriteRenderer SpriteRenderer;
    bool destroyed = false;

    private void Start()
    {
        SingletonBehaviour<MatchLogic>.Instance.AddMatchEndCondition(this);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (this.destroyed) return;

        if (!other.CompareTag("Baseball")) return;

        destroyed = true;
        SpriteRenderer.enabled = false;

        TargetExplosion.Play();

        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.TargetHit);

        // The Baseball is found from the collider's parent, so the tagged collider must sit under
        // it.
        other.transform.parent.GetComponentInChildren<Baseball>().Freeze(0.05f);
    }

    public bool IsFulfilled()
    {
        return destroyed;
    }
}
