/*
 * While alive, the snake walks at normalizedHorizontalSpeed times runSpeed under gravity. It moves
 * through the controller and takes back the controller's velocity, so the motion after collisions
 * carries into the next frame. It flips whenever it touches something on its left or right.
 */
using UnityEngine;

public class Snake : Enemy
{
    protected override void Update()
    {
        base.Update();

        if (state == EnemyState.ALIVE)
        {
            _velocity.x = normalizedHorizontalSpeed * runSpeed;
            _velocity.y += gravity * Time.deltaTime;
            _controller.move(_velocity*Time.deltaTime);
            _velocity = _controller.velocity;

            if (_controller.collisionState.left || _controller.collisionState.right)
                Flip();
        }
    }
}
