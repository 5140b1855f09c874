/*
 * Abstract base for characters that exposes its injected 2D controller's velocity, holds a web
 * flag set by SpiderWeb, and requires subclasses to handle damage.
 */
using UnityEngine;
using PartaGames.Injection;
using Prime31;

public abstract class BaseCharacterLogic : MonoBehaviour
{
    public bool TurnToLeftOnStart;
    protected bool turnedToLeftOnStart;
    public bool inWeb;
    [GetComponent]
    protected CharacterController2D _controller;

    public Vector2 GetVelocity()
    {
        return _controller.velocity;
    }

    public abstract void TakeDamage(Vector3 damageDir, int damage, bool passOut, bool freezeFrame);
}
