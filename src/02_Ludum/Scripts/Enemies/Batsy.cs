/*
 * Moves a flying enemy toward the player. While it is alive, each frame steers by the clamped
 * direction to the player, eases horizontal velocity toward that steering, sets vertical speed
 * directly, then moves through the controller. Once dead, it zeroes its steering; in other
 * non-dead states it keeps moving on the last steering.
 */
using UnityEngine;

public class Batsy : Enemy
{
    public float flySpeed;
    private Vector2 normalizedSpeed;
    private PlayerLogic player;

    protected override void Update()
    {
        base.Update();

        if (state != EnemyState.DEAD)
        {
            if (state == EnemyState.ALIVE)
            {
                // The player is looked up only on the first alive frame, and the sprite is flipped
                // to face it; this assumes scale.x is exactly 1 or -1.
                if (player == null)
                {
                    player = FindObjectOfType<PlayerLogic>();
                    var dir = GetPlayerDir();
                    if ((dir.x <= 0 && scale.x == 1) || (dir.x > 0 && scale.x == -1))
                        Flip();
                }
                var dir2 = GetPlayerDir();
                // Each axis is clamped separately: a player 5 units left and 0.5 up gives (-1,
                // 0.5).
                normalizedSpeed.x = Mathf.Clamp(dir2.x, -1, 1);
                normalizedSpeed.y = Mathf.Clamp(dir2.y, -1, 1);
            }


            var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping;
            var newVelX = Mathf.Lerp(_velocity.x, normalizedSpeed.x * runSpeed, smoothedMovementFactor*Time.deltaTime);

            // Flips whenever the horizontal velocity changes sign, with zero counted as leftward.
            if ((_velocity.x <= 0 && newVelX > 0) || (_velocity.x > 0 && newVelX <= 0))
                Flip();

            _velocity.x = newVelX;


            // Vertical speed is not eased, so gravity adds only one frame's worth on top of the
            // steering.
            _velocity.y = normalizedSpeed.y * flySpeed + gravity * Time.deltaTime;
            _controller.move(_velocity*Time.deltaTime);
            // Reading back the controller's velocity makes the next frame's easing start from the
            // movement that was actually achieved.
            _velocity = _controller.velocity;
        }
        else
        {
            normalizedSpeed.x = 0;
            normalizedSpeed.y = 0;
        }
    }

    private Vector2 GetPlayerDir()
    {
        return player.transform.position - transform.position;
    }
}
