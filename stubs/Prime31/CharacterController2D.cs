// Stand-in for Prime31's CharacterController2D (the Prime31 asset is not available here).
using System;
using UnityEngine;

namespace Prime31
{
    public class CharacterController2D : MonoBehaviour
    {
        public class CharacterCollisionState2D
        {
            public bool right;
            public bool left;
            public bool below;
            public bool becameGroundedThisFrame;
            public bool wasGroundedLastFrame;
        }

        private const float skinWidth = 0.02f;

        public event Action<RaycastHit2D> onControllerCollidedEvent;
        public event Action<Collider2D> onTriggerEnterEvent;
        public event Action<Collider2D> onTriggerExitEvent;

        public LayerMask platformMask = -1;
        public bool ignoreOneWayPlatformsThisFrame;
        public int RewiredPlayerId;

        [NonSerialized]
        public CharacterCollisionState2D collisionState = new CharacterCollisionState2D();
        [NonSerialized]
        public Vector3 velocity;
        [NonSerialized]
        public Rigidbody2D rigidBody2D;

        private BoxCollider2D boxCollider;

        public bool isGrounded
        {
            get { return collisionState.below; }
        }

        private void Awake()
        {
            boxCollider = GetComponent<BoxCollider2D>();
            rigidBody2D = GetComponent<Rigidbody2D>();
        }

        public void OnTriggerEnter2D(Collider2D col)
        {
            onTriggerEnterEvent?.Invoke(col);
        }

        public void OnTriggerExit2D(Collider2D col)
        {
            onTriggerExitEvent?.Invoke(col);
        }

        public void move(Vector3 deltaMovement)
        {
            var state = collisionState;
            state.wasGroundedLastFrame = state.below;
            state.right = state.left = state.below = state.becameGroundedThisFrame = false;

            Vector3 start = transform.position;
            Vector3 scale = transform.localScale;
            Vector2 offset = boxCollider ? boxCollider.offset * (Vector2)scale : Vector2.zero;
            Vector2 size = boxCollider ? boxCollider.size * new Vector2(Mathf.Abs(scale.x), Mathf.Abs(scale.y)) : Vector2.zero;
            Vector2 center = (Vector2)start + offset;

            if (deltaMovement.x != 0f)
            {
                float dir = Mathf.Sign(deltaMovement.x);
                // A plain box sweep without slope handling: a slope in the way stops sideways
                // motion, whereas Prime31 climbs slopes up to its slope limit.
                float moved = Sweep(center, size, new Vector2(dir, 0f), Mathf.Abs(deltaMovement.x));
                center.x += dir * moved;
                if (moved < Mathf.Abs(deltaMovement.x))
                {
                    state.right = dir > 0f;
                    state.left = dir < 0f;
                    Collided(center, size, new Vector2(dir, 0f));
                }
            }

            if (deltaMovement.y != 0f)
            {
                float dir = Mathf.Sign(deltaMovement.y);
                float moved = Sweep(center, size, new Vector2(0f, dir), Mathf.Abs(deltaMovement.y));
                center.y += dir * moved;
                if (moved < Mathf.Abs(deltaMovement.y))
                {
                    // Only left, right and below are kept: running up into a ceiling sets no flag,
                    // while Prime31's collision state also has an above flag.
                    state.below = dir < 0f;
                    Collided(center, size, new Vector2(0f, dir));
                }
            }

            transform.position = new Vector3(center.x - offset.x, center.y - offset.y, start.z);
            if (Time.deltaTime > 0f)
            {
                velocity = (transform.position - start) / Time.deltaTime;
            }

            state.becameGroundedThisFrame = state.below && !state.wasGroundedLastFrame;
            // Only cleared: this stub never lets the body through a platform, while Prime31 uses
            // the flag to ignore one-way platforms for that frame.
            ignoreOneWayPlatformsThisFrame = false;
        }

        private float Sweep(Vector2 center, Vector2 size, Vector2 dir, float distance)
        {
            if (!Blocked(center, size, dir, distance))
            {
                return distance;
            }

            float free = 0f;
            float blocked = distance;
            if (Blocked(center, size, dir, 0f))
            {
                return 0f;
            }

            for (int i = 0; i < 12; i++)
            {
                float mid = (free + blocked) * 0.5f;
                if (Blocked(center, size, dir, mid))
                {
                    blocked = mid;
                }
                else
                {
                    free = mid;
                }
            }

            return free;
        }

        private bool Blocked(Vector2 center, Vector2 size, Vector2 dir, float distance)
        {
            Vector2 across = new Vector2(Mathf.Abs(dir.y), Mathf.Abs(dir.x));
            float extent = Vector2.Dot(size, new Vector2(Mathf.Abs(dir.x), Mathf.Abs(dir.y))) * 0.5f;
            float thickness = distance + skinWidth;
            Vector2 probeCenter = center + dir * (extent - skinWidth + thickness * 0.5f);
            Vector2 probeSize = across * (Vector2.Dot(size, across) - 2f * skinWidth) + (Vector2.one - across) * thickness;
            foreach (var hit in Physics2D.OverlapBoxAll(probeCenter, probeSize, 0f, platformMask))
            {
                if (!hit.isTrigger && !IsOwn(hit))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsOwn(Collider2D other)
        {
            for (var t = other.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }

            return false;
        }

        private void Collided(Vector2 center, Vector2 size, Vector2 dir)
        {
            float extent = Vector2.Dot(size, new Vector2(Mathf.Abs(dir.x), Mathf.Abs(dir.y))) * 0.5f;
            // Built by hand with just a point and a normal, so hit.collider is null, unlike
            // Prime31, whose hits come from real raycasts.
            var hit = new RaycastHit2D
            {
                point = center + dir * extent,
                normal = -dir
            };
            onControllerCollidedEvent?.Invoke(hit);
        }
    }
}
