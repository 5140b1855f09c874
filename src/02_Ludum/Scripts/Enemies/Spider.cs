/*
 * Update applies gravity and movement only while the state is ATTACK, and it returns the spider to
 * alive once the controller reports it grounded. Jump does anything only from the ALIVE state.
 */
using UnityEngine;

public class Spider : Enemy
{
    protected override void Update()
    {
        base.Update();

        if (state == EnemyState.ATTACK)
        {
            _velocity.y += gravity * Time.deltaTime;
            _controller.move(_velocity*Time.deltaTime);
            _velocity = _controller.velocity;

            if (_controller.isGrounded)
                SetAlive();
        }
    }

    public override void Jump(bool jumpDirRight = false)
    {
        if (state != EnemyState.ALIVE)
            return;

        base.Jump(jumpDirRight);
        _velocity.x = jumpDirRight ? runSpeed : -runSpeed;
        // Gravity is negative, so this gives the launch speed that peaks at jumpHeight. For
        // example, jumpHeight 2 and gravity -25 give sqrt(100) = 10.
        _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
    }
}
