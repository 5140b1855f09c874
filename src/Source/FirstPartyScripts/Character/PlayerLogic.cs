/*
 * Runs a player character each frame. Rewired axes and buttons, plus an optional touch DPad,
 * become per-frame input flags, and a left/right priority is resolved from them. A state machine
 * (ALIVE, WALL_CLIMBING, PASSED_OUT, OUT_OF_BOUNDS, DEAD) then decides jumps, wall clinging and
 * horizontal speed before the character controller moves the body. Signed pending impulses for
 * slide tackle, wall jump and knockback decay toward zero and override or add to the horizontal
 * velocity, and while they are active player input is ignored. Damage, head stomps and kicks
 * briefly freeze the character through coroutines that set isFreezing, which makes Update return
 * at once. InitializeRewiredAndSprites must run after RewiredPlayerId and PlayerTeam are set and
 * before Update reads rewiredPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using DigitalRubyShared;
using DG.Tweening;
using PartaGames.Injection;
using PartaGames.Utils;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerLogic : BaseCharacterLogic
{
    [Header("Indicator Images")]
    public Sprite[] IndicatorsBlue;

    public Sprite[] IndicatorsRed;
    /// <summary>
    /// Flip negates this renderer's x scale together with the player's scale.
    /// </summary>
    public SpriteRenderer PlayerIndicatorImage;
    [Header("Player Objects and Prefabs")]
    public FingersDPadScript DPadScript;

    public GameObject bombPrefab;
    public ReskinAnimation ReskinAnimation;
    public BaseballHit BallHit;
    public GameObject PlayerHitEachOtherCollider;
    public TargetIndicator TargetIndicator;

    [Header("SFX")]
    public AudioSource JumpAudioSource;
    public AudioSource DoubleJumpAudioSource;
    public AudioSource LandingAudioSource;
    public AudioSource ChargeAudioSource;
    public AudioSource ChargeUpAudioSource;
    public AudioSource[] Steps;
    public float StepSoundDelay;

    private UI_SelectTeamMenu.PlayerSlot playerSlot;

    /// <summary>
    /// Per-frame input flags. Axes and DPad events only ever set them to true, and the end of
    /// Update clears up, down, left, right, jump and jumpHold, so each press lasts for one Update
    /// unless it is set again.
    /// </summary>
    private bool up;
    private bool down;
    private bool left;
    private bool right;
    private bool jump;
    private bool jumpHold;
    private bool charge;
    private bool chargeUp;
    private bool chargePrevented;
    /// <summary>
    /// Set through Jump(). It lets the next ALIVE frame jump without the ground, coyote or
    /// double-jump checks, and that jump never uses up the double jump.
    /// </summary>
    private bool forceJump = false;
    /// <summary>
    /// When set, the next jump uses 1.75 times jumpHeight.
    /// </summary>
    private bool boostedJump = false;

    /// <summary>
    /// Set by an unforced jump made after coyote time has run out, and cleared on landing, so only
    /// one air jump is allowed per flight.
    /// </summary>
    private bool hasDoubleJumped;

    private bool slideTackling;
    private bool targetUp;
    private bool targetDown;

    /// <summary>
    /// Values from the previous frame, used to spot a direction pressed anew while the opposite one
    /// is still held.
    /// </summary>
    private bool prevLeft;
    private bool prevRight;
    private bool prevJump;

    private bool hasJumped;

    /// <summary>
    /// Restarted at 0 on each jump and counted up while the button is held. Holding extends the
    /// jump only while this stays below MaxJumpHoldTime.
    /// </summary>
    private float jumpHoldTime;
    /// <summary>
    /// Once this reaches 3 seconds the charge is cancelled until the button is released.
    /// </summary>
    private float chargeHoldTime;
    private float chargeUpTime;

    /// <summary>
    /// Signed horizontal velocities whose sign gives the direction. Update decays each one toward
    /// zero, and while any of them is active, input is ignored.
    /// </summary>
    private float pendingSlideTackle;
    private float pendingKnockback;
    private float pendingWallJump;

    private enum DirectionPriority
    {
        None,
        Left,
        Right
    }

    private DirectionPriority directionPriority;
    private DirectionPriority prevDirectionPriority;

    public int RewiredPlayerId
    {
        get;

        set;
    }

    public UI_SelectTeamMenu.PlayerTeam PlayerTeam
    {
        get;
        set;
    }

    private void DPadTapped(FingersDPadScript script, FingersDPadItem item, TapGestureRecognizer gesture)
    {
    }

    /// <summary>
    /// Each pan sets one direction and clears the other three. The choice stays in force for one
    /// Update, because Update clears all four flags at its end.
    /// </summary>
    private void DPadPanned(FingersDPadScript script, FingersDPadItem item, PanGestureRecognizer gesture)
    {
        Debug.Log("DpadPanned");
        switch (item)
        {
            case FingersDPadItem.Up:
                up = true;
                down = left = right = false;
                break;

            case FingersDPadItem.Right:
                right = true;
                up = down = left = false;
                break;

            case FingersDPadItem.Down:
                down = true;
                up = left = right = false;
                break;

            case FingersDPadItem.Left:
                left = true;
                up = down = right = false;
                break;
        }
    }

    private int movementFingerId = -1;

    /// <summary>
    /// Inject runs before anything else here. SetAlive below already needs _animator, which is one
    /// of the [GetComponent] fields.
    /// </summary>
    private new void Awake()
    {
        this.Inject();

        _controller.onControllerCollidedEvent += onControllerCollider;
        _controller.onTriggerEnterEvent += onTriggerEnterEvent;
        _controller.onTriggerExitEvent += onTriggerExitEvent;

        gunInventory = GetComponent<GunInventory>();

        if (DPadScript)
        {
            DPadScript.DPadItemTapped = DPadTapped;
            DPadScript.DPadItemPanned = DPadPanned;
            this.up = this.down = this.left = this.right = jump = jumpHold = charge = chargeUp = false;
        }

        // Marks the controller as touching the ground before its first move.
        _controller.collisionState.below = true;

        SetAlive();
        forceJump = false;
        boostedJump = false;

        // Starts without immunity, so the first Update shows the normal colour and uses the
        // "Player" layer.
        damageImmunityTimer.SetIsFinished();
    }

    /// <summary>
    /// The sprite sheet name comes from the team's enum value, so value 1 gives "human1". The hit
    /// collider layer uses the Rewired id plus one, so id 0 gives "Player_1".
    /// </summary>
    public void InitializeRewiredAndSprites()
    {
        ReskinAnimation.SpriteSheetName = "human" + (int)PlayerTeam;
        rewiredPlayer = ReInput.players.GetPlayer(RewiredPlayerId);
        _controller.RewiredPlayerId = rewiredPlayer.id;
        PlayerHitEachOtherCollider.layer = LayerMask.NameToLayer("Player_" + (rewiredPlayer.id + 1));
    }

    private void onControllerCollider(RaycastHit2D hit)
    {
        // bail out on plain old ground hits cause they arent very interesting
        if (hit.normal.y == 1f)
            return;
    }

    private void onTriggerEnterEvent(Collider2D col)
    {
    }

    private void onTriggerExitEvent(Collider2D col)
    {
    }

    /// <summary>
    /// Works as a toggle. When carrying, the item is thrown from throwPosition with (15, 4), with x
    /// mirrored when facing left. Otherwise the first collider within radius 1 that has a
    /// PickUpable is picked up, and the order of the overlap results decides between several
    /// candidates.
    /// </summary>
    public void PickUpAndThrowObjects()
    {
        if (carryingItem)
        {
            Vector2 throwPower = new Vector2(15f, 4f);
            if (IsFacingLeft())
                throwPower.x *= -1f;
            carryingItem.transform.position = throwPosition.position;
            carryingItem.Throw(throwPower);
            carryingItem = null;
        }
        else
        {
            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 1f);
            foreach (Collider2D col in colliders)
            {
                PickUpable pickUpable = col.gameObject.GetComponent<PickUpable>();
                if (pickUpable)
                {
                    carryingItem = pickUpable;
                    pickUpable.PickUp(transform);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Any carried item is dropped first, whether or not it is a bomb. Otherwise one bomb is spent,
    /// created as a child of this object and picked up at once. With zero bombs nothing happens.
    /// </summary>
    public void TakeBomb()
    {
        if (carryingItem)
        {
            carryingItem.Dropped();
            carryingItem = null;
        }
        else if (playerVariables.Bombs > 0)
        {
            GameObject bomb = Instantiate(bombPrefab, transform);
            bomb.GetComponent<PickUpable>().PickUp(transform);

            carryingItem = bomb.GetComponent<PickUpable>();

            playerVariables.Bombs -= 1;
            GameEventManager.BombAmountDidUpdateEvent();
        }
    }

    private void Update()
    {
        // Freeze coroutines set this flag. While it is set, stateTime and the step sound delay
        // also stop advancing.
        if (isFreezing)
            return;

        stateTime += Time.deltaTime;
        stepSoundDelayTime -= Time.deltaTime;

        // Recovers on its own once passedOutTime has passed (2 seconds by default).
        if (state == PlayerState.PASSED_OUT && stateTime > passedOutTime)
        {
            SetAlive();
        }

        // Waits 2 seconds, then asks the matching spawner to respawn. Returning every frame keeps
        // input and movement from running while out of bounds.
        if (state == PlayerState.OUT_OF_BOUNDS)
        {
            if (stateTime >= 2f)
                Respawn();

            return;
        }
        else if (state == PlayerState.DEAD)
        {
            return;
        }

        // Highlight a nearby item
        if (!carryingItem)
        {
            // Uses the same radius and first-match rule as PickUpAndThrowObjects.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 1f);
            foreach (Collider2D col in colliders)
            {
                PickUpable pickUpable = col.gameObject.GetComponent<PickUpable>();
                if (pickUpable)
                {
                    pickUpable.HighlightOn();
                    break;
                }
            }
        }

        // Applies the facing stored in scale every frame, where a negative x means facing left.
        transform.localScale = scale;

        bool anyDirectionKey = false;

        // Input is read only when the match allows controls, the player is not passed out,
        // knockback and slide tackle are within 0.1 of zero, and the wall jump impulse is below 7
        // in size. With the default boost of 10 decaying at 15 per second, input returns (10 - 7)
        // / 15 = 0.2 seconds after a wall jump.
        if (SingletonBehaviour<MatchLogic>.Instance.IsControlsEnabled() && state != PlayerState.PASSED_OUT
            && Approximately(pendingKnockback, 0f) && Approximately(pendingSlideTackle, 0f) && Mathf.Abs(pendingWallJump) < 7f)
        {
            // Axes 0 and 1 with a 0.1 deadzone. They can only set flags, so DPad input and axis
            // input combine.
            float val = rewiredPlayer.GetAxis(0);
            float valy = rewiredPlayer.GetAxis(1);
            if (val > 0.1)
            {
                right = true;
            }

            if (val < -0.1)
            {
                left = true;
            }

            if (valy > 0.1)
            {
                up = true;
            }

            // The down arrow key also counts as down when this player has a keyboard assigned.
            if (valy < -0.1 || rewiredPlayer.controllers.hasKeyboard && Input.GetKey(KeyCode.DownArrow))
            {
                down = true;
            }

            // When both directions are held, the one pressed last wins. For example, with left
            // held and priority Left, pressing right (prevRight false) switches to Right. Both
            // pressed in the same frame from None gives Left.
            if (left && !right)
            {
                directionPriority = DirectionPriority.Left;
            }
            else if (right && !left)
            {
                directionPriority = DirectionPriority.Right;
            }
            else if (left && right)
            {
                if (directionPriority == DirectionPriority.None)
                    directionPriority = DirectionPriority.Left;
                else if (directionPriority == DirectionPriority.Left && left && right && !prevRight)
                    directionPriority = DirectionPriority.Right;
                else if (directionPriority == DirectionPriority.Right && right && left && !prevLeft)
                    directionPriority = DirectionPriority.Left;
            }

            if (!left && !right)
                directionPriority = DirectionPriority.None;

            anyDirectionKey = directionPriority != DirectionPriority.None;

            // Any change of direction, including release, restarts both timers, so the damping
            // curves are evaluated again from time 0.
            if (prevDirectionPriority != directionPriority)
            {
                accelerationTime = 0f;
                decelerationTime = 0f;
            }
            else
            {
                if (anyDirectionKey)
                {
                    accelerationTime += Time.deltaTime;
                    decelerationTime += Time.deltaTime;
                }
                else
                {
                    decelerationTime += Time.deltaTime;
                    accelerationTime = 0f;
                }
            }

            // Buttons 6 and 7 tilt the aiming indicator up or down.
            targetUp = rewiredPlayer.GetButton(6);
            targetDown = rewiredPlayer.GetButton(7);
            TargetIndicator.ChangeAngle(targetUp, targetDown);

            // Button 2 provides jump as a press edge and jumpHold as a level.
            jump = rewiredPlayer.GetButtonDown(2);
            jumpHold = rewiredPlayer.GetButton(2);
            if (jumpHold)
            {
                jumpHoldTime += Time.deltaTime;
            }
            else
            {
                // Releasing sets the hold time to the maximum, so holding again later cannot
                // extend a jump already in flight.
                jumpHoldTime = MaxJumpHoldTime;
            }

            // Button 5 is charge. The looping charge sound plays only while the charge has not
            // been cancelled.
            charge = rewiredPlayer.GetButton(5);
            if (charge)
            {
                chargeHoldTime += Time.deltaTime;
                if (ChargeUpAudioSource.isPlaying)
                {
                    ChargeUpAudioSource.Stop();
                }
                if (!ChargeAudioSource.isPlaying && !chargePrevented)
                {
                    ChargeAudioSource.Play();
                }
            }
            else
            {
                ChargeAudioSource.Stop();
            }

            // On release, the hold time resets and the release sound plays unless the charge had
            // been cancelled.
            chargeUp = rewiredPlayer.GetButtonUp(5);
            if (chargeUp)
            {
                chargeHoldTime = 0f;
                if (!chargePrevented)
                {
                    ChargeUpAudioSource.PlayOneShot(ChargeUpAudioSource.clip);
                }
            }
            if (chargeHoldTime >= 3f && !chargePrevented)
            {
                // bzzz
                chargePrevented = true;
                ChargeUpAudioSource.PlayOneShot(ChargeUpAudioSource.clip);
            }

            // A cancelled charge forces charge to false until the frame the button is released,
            // which clears the cancel.
            if (chargePrevented)
            {
                charge = false;
                if (chargeUp)
                    chargePrevented = false;
            }
        }
        else
        {
            // With controls blocked, horizontal input and charge are cleared. The other flags are
            // cleared at the end of Update anyway.
            right = false;
            left = false;
            directionPriority = DirectionPriority.None;
            charge = false;
            chargeHoldTime = 0f;
        }

        // Fires only once, giving one frame of left input so the character starts facing left.
        if (!turnedToLeftOnStart && TurnToLeftOnStart)
        {
            turnedToLeftOnStart = true;
            left = true;
            anyDirectionKey = true;
            directionPriority = DirectionPriority.Left;
        }


        if (state == PlayerState.ALIVE)
        {
            _animator.SetBool("IsGrounded", _controller.isGrounded);

            slideTackling = false;

            // Button 3 is block. Blocking stops Flip below, so the character keeps its facing
            // while moving backward.
            blocking = rewiredPlayer.GetButton(3);

            if (_controller.isGrounded)
            {
                if (up)
                {
                    // A cast with a zero direction works as an overlap test at radius 1. Pressing
                    // up on the ground near a trigger tagged "Door" loads the scene named by its
                    // InvisibleDoor.
                    RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, 1f, Vector2.zero);
                    foreach (RaycastHit2D hit in hits)
                    {
                        if (hit.collider.isTrigger && hit.collider.CompareTag("Door"))
                        {
                            SceneManager.LoadScene(hit.collider.gameObject.GetComponent<InvisibleDoor>().scene);
                            break;
                        }
                    }
                }
                // On the ground, vertical velocity is zeroed and the 0.15 second coyote window is
                // refilled. In the air the window counts down.
                _velocity.y = 0;
                coyoteTime = 0.15f;
            }
            else
            {
                coyoteTime -= Time.deltaTime;
            }

            // With priority None this value is left unchanged here and zeroed later in the speed
            // step.
            if (directionPriority == DirectionPriority.Left)
            {
                normalizedHorizontalSpeed = -1;

                if (scale.x > 0f && !blocking)
                {
                    Flip();
                }
            }
            else if (directionPriority == DirectionPriority.Right)
            {
                normalizedHorizontalSpeed = 1;

                if (scale.x < 0f && !blocking)
                {
                    Flip();
                }
            }


            _animator.SetBool("SlideTackling", slideTackling);

            if (slideTackling)
            {
                pendingSlideTackle = IsFacingLeft() ? -SlideTackleVelocityBoost : SlideTackleVelocityBoost;
            }

            // For example, walking off a ledge and pressing jump 0.1 seconds later leaves
            // coyoteTime at 0.05, so this is a normal jump. After 0.2 seconds coyoteTime is
            // negative, so the jump uses up the double jump.
            if (forceJump ||
                ((_controller.isGrounded || coyoteTime > 0f || !hasDoubleJumped)
                 && (jump)
                    ))
            {
                if (!slideTackling)
                {
                    if (!forceJump && coyoteTime <= 0f)
                    {
                        hasDoubleJumped = true;
                        DoubleJumpParticle.Play();
                    }

                    // With the default jumpHeight of 3, a boosted jump sets vertical velocity to
                    // 5.25.
                    float boostedJumpFactor = 1.75f;
                    _velocity.y = boostedJump ? jumpHeight * boostedJumpFactor : jumpHeight;

                    _animator.SetTrigger("Jump");
                    jump = false;
                    jumpHold = false;
                    forceJump = false;
                    boostedJump = false;
                    // Restarting the hold time opens the variable-height window for this jump.
                    jumpHoldTime = 0f;

                    if (IsGrounded())
                    {
                        groundImpactParticle.Play();
                    }

                    JumpGroundParticle.Play();

                    // A double jump restarts the jump-up animation from its start.
                    if (hasDoubleJumped)
                    {
                        _animator.Play("player_jump_up", -1, 0f);
                        if (!DoubleJumpAudioSource.isPlaying)
                        {
                            DoubleJumpAudioSource.Play();
                        }
                    }
                    else if (!JumpAudioSource.isPlaying)
                    {
                        JumpAudioSource.Play();
                    }
                }
            }
            else if (jumpHold && jumpHoldTime < MaxJumpHoldTime)
            {
                if (!slideTackling)
                    _velocity.y = jumpHeight;
            }
            else
            {
                jump = false;
                jumpHold = false;
            }

            // Releasing charge starts the kick.
            if (chargeUp)
            {
                BallHit.SetIsKicking(true);
            }

            BallHit.SetIsBlocking(blocking);
            BallHit.SetIsCharging(charge);
            _animator.SetBool("Blocking", blocking);

            // Wall detection runs when the player is airborne, not rising faster than 1, and
            // either steering or still under a wall jump impulse. Six rays 0.2 apart step down
            // from WallClimbRaycastPosition toward the held side, or to the right when left is not
            // held, and all six must hit. No floor may lie within 2 units below.
            if ((left || right || !Approximately(pendingWallJump, 0f)) && !_controller.isGrounded && _velocity.y <= 1f)
            {
                bool wallClimbDetected = true;
                float lastWallPosX = 0f;
                for (int i = 0; i < 6; i++)
                {
                    Vector3 pos = WallClimbRaycastPosition.position - new Vector3(0f, 0.2f, 0f) * i;
                    RaycastHit2D hitLeft = Physics2D.Raycast(pos, left ? Vector2.left : Vector2.right, WallClimbDetectDistance, wallClimbMask);
                    Debug.DrawRay(pos, (left ? Vector2.left : Vector2.right) * WallClimbDetectDistance, Color.yellow);
                    // The x of the last, lowest ray is kept. A miss yields a point of 0, but a
                    // miss also clears wallClimbDetected.
                    lastWallPosX = hitLeft.point.x;

                    if (!hitLeft)
                    {
                        wallClimbDetected = false;
                    }
                }
                RaycastHit2D hitDown = Physics2D.Raycast(WallClimbRaycastPosition.position, Vector2.down, 2f, LayerMask.GetMask("Floor"));
                if (wallClimbDetected && !hitDown)
                {
                    // The leftover wall jump impulse is cleared so it cannot push the player off
                    // the wall just grabbed.
                    pendingWallJump = 0f;

                    SetWallClimbing();
                    normalizedHorizontalSpeed = 0;
                    _velocity.Set(0f, 0f, 0f);
                    // Weaker gravity slows the slide down the wall. Every way of leaving the wall
                    // restores -30.
                    gravity = -20f;
                    // Snaps the player to WallClimbDistance from the wall. For example, facing
                    // right with the wall at 10.6 and the player at 10, the difference is 0.6 and
                    // the adder is 0.6 - 0.4 = 0.2, which puts the player at 10.2.
                    float difference = lastWallPosX - transform.position.x;
                    float distanceAdder = 0f;
                    if (!Mathf.Approximately(Mathf.Abs(difference), WallClimbDistance))
                    {
                        distanceAdder = difference + (IsFacingLeft() ? WallClimbDistance : -WallClimbDistance);
                    }
                    transform.position = new Vector3(transform.position.x + distanceAdder, transform.position.y, transform.position.z);

                    _animator.SetBool("WallClimb", true);
                }
            }
        }
        else if (state == PlayerState.WALL_CLIMBING)
        {
            // A single ray points in the facing direction. A miss is forgiven for 0.1 seconds
            // through wallClimbCoyoteTimer.
            RaycastHit2D hitWall = Physics2D.Raycast(WallClimbRaycastPosition.position, IsFacingLeft() ? Vector2.left : Vector2.right,
                WallClimbDetectDistance, wallClimbMask);
            Debug.DrawRay(WallClimbRaycastPosition.position, (IsFacingLeft() ? Vector2.left : Vector2.right) * WallClimbDetectDistance, Color.white);
            if (!hitWall)
            {
                wallClimbCoyoteTimer += Time.deltaTime;
            }
            else
            {
                wallClimbCoyoteTimer = 0f;
            }

            // Holding away from the wall for 0.3 seconds, or touching the ground, lets go of the
            // wall.
            if (IsFacingLeft() && right || !IsFacingLeft() && left)
            {
                wallClimbDropDownTimer += Time.deltaTime;
            }
            else
            {
                wallClimbDropDownTimer = 0f;
            }

            if (hitWall || wallClimbCoyoteTimer < 0.1f)
            {
                if (wallClimbDropDownTimer < 0.3f && !_controller.isGrounded)
                {
                    Debug.DrawRay(transform.position, _velocity, Color.cyan);
                    if (jump)
                    {
                        // The player turns away from the wall, the wall jump impulse is set in the
                        // new facing, and a forced boosted jump is queued. The jump flag is
                        // cleared at the end of this Update, but forceJump persists, so the next
                        // ALIVE frame performs the jump.
                        Flip();
                        SetAlive();
                        gravity = -30f;
                        _animator.SetBool("WallClimb", false);
                        WallJumpParticle.Play();
                        pendingWallJump = IsFacingLeft() ? -WallJumpVelocityBoost : WallJumpVelocityBoost;
                        Jump(true, true);
                    }
                }
                else
                {
                    // Letting go turns the player away from the wall and returns to ALIVE with
                    // normal gravity.
                    Flip();
                    SetAlive();
                    gravity = -30f;
                    _animator.SetBool("WallClimb", false);
                }
            }
            else
            {
                Flip();
                SetAlive();
                gravity = -30f;
                _animator.SetBool("WallClimb", false);
            }
        }
        else
        {
            // States such as LADDERING and PASSED_OUT get no steering.
            normalizedHorizontalSpeed = 0f;
        }

        // A passed-out player stays passed out on landing. A landing speed below -7 triggers the
        // hard landing animation, and any landing restores the double jump.
        if (_controller.collisionState.becameGroundedThisFrame)
        {
            if (state != PlayerState.PASSED_OUT)
                SetAlive();

            if (_controller.velocity.y < -7f)
            {
                _animator.SetTrigger("GroundedHard");
            }
            else if (_controller.velocity.y < -0.1f)
            {
                _animator.SetTrigger("GroundedNormal");
            }

            groundImpactParticle.Play();

            hasDoubleJumped = false;

            if (Mathf.Abs(_velocity.y) > 0.02f)
            {
                if (!LandingAudioSource.isPlaying)
                {
                    LandingAudioSource.Play();
                }
            }
        }

        if (_controller.collisionState.wasGroundedLastFrame && !_controller.isGrounded)
        {
            // Leaving the ground
            detachedFromGroundPosition.Set(transform.position.x, transform.position.y);
        }

        // Dust plays while running on the ground, and wall particles play while sliding on a wall.
        if (_controller.isGrounded && (_velocity.x > 0.1f || _velocity.x < -0.1f))
        {
            if (groundHitParticle.isStopped)
            {
                groundHitParticle.Play();
            }
        }
        else if (state == PlayerState.WALL_CLIMBING && (_velocity.y > 0.1f || _velocity.y < -0.1f))
        {
            if (groundHitParticle.isPlaying)
            {
                groundHitParticle.Stop();
            }
            if (WallClimbParticle.isStopped)
            {
                WallClimbParticle.Play();
            }
        }
        else
        {
            if (groundHitParticle.isPlaying)
            {
                groundHitParticle.Stop();
            }

            if (WallClimbParticle.isPlaying)
            {
                WallClimbParticle.Stop();
            }
        }

        // Speed is a running blend: the previous speed damped by the deceleration curve plus the
        // steered run speed scaled by the acceleration curve. For example, with both curves at
        // 0.5, a previous speed of 8 and runSpeed 8 give 4 + 4 = 8. Blocking (4) overrides
        // charging (10).
        float prevSpeed = speed;
        if (anyDirectionKey)
        {
            float currentRunSpeed = charge ? RunSpeedCharging : runSpeed;
            currentRunSpeed = blocking ? RunSpeedBlocking : currentRunSpeed;
            float runSpeedSpeed = normalizedHorizontalSpeed * currentRunSpeed;
            runSpeedSpeed *= groundAccelerationDamp.Evaluate(accelerationTime);
            prevSpeed *= groundDecelerationDamp.Evaluate(decelerationTime);

            this.speed = prevSpeed + runSpeedSpeed;

            // A random step sound plays only when nearly level vertically and after StepSoundDelay
            // has run down.
            AudioSource randomStep = Steps.GetRandom();
            if (Mathf.Abs(_velocity.y) <= 0.1f && stepSoundDelayTime <= 0 && !randomStep.isPlaying)
            {
                stepSoundDelayTime = StepSoundDelay;
                randomStep.Play();
            }
        }
        else
        {
            normalizedHorizontalSpeed = 0;
            this.speed = prevSpeed;
            this.speed *= groundDecelerationDamp.Evaluate(decelerationTime);
        }

        // The clamp is ±RunSpeedCharging (10 by default). The web halving comes after it, and
        // inWeb is cleared at the end of Update, so it applies only in frames where it was set
        // again.
        this.speed = Mathf.Clamp(this.speed, -RunSpeedCharging, RunSpeedCharging);

        // Max speed if in web

        if (inWeb)
        {
            this.speed *= 0.5f;
        }

        _velocity.x = this.speed;

        // apply gravity before moving
        _velocity.y += gravity * Time.deltaTime;

        if (_controller.isGrounded)
        {
            // Pressing down on the ground triples the downward velocity and drops through one-way
            // platforms for this frame.
            if (down)
            {
                _velocity.y *= 3;
                _controller.ignoreOneWayPlatformsThisFrame = true;
            }
        }

        // pendingKnockback will timeout and denies input from player

        if (!Approximately(pendingSlideTackle, 0f))
        {
            _velocity.x = pendingSlideTackle;
            if (pendingSlideTackle > 0)
            {
                pendingSlideTackle = Mathf.Max(pendingSlideTackle - Time.deltaTime * 10, 0f);
            }
            else if (pendingSlideTackle < 0)
            {
                pendingSlideTackle = Mathf.Min(pendingSlideTackle + Time.deltaTime * 10, 0f);
            }
        }
        if (!Approximately(pendingWallJump, 0f))
        {
            // Holding jump cannot stretch the height during a wall jump.
            jumpHoldTime = MaxJumpHoldTime;
            _velocity.x += pendingWallJump;
            if (pendingWallJump > 0)
            {
                pendingWallJump = Mathf.Max(pendingWallJump - Time.deltaTime * 15, 0f);
            }
            else if (pendingWallJump < 0)
            {
                pendingWallJump = Mathf.Min(pendingWallJump + Time.deltaTime * 15, 0f);
            }
        }
        if (!Approximately(pendingKnockback, 0f))
        {
            _velocity.x = pendingKnockback;
            if (pendingKnockback > 0)
            {
                pendingKnockback = Mathf.Max(pendingKnockback - Time.deltaTime * 10, 0f);
            }
            else if (pendingKnockback < 0)
            {
                pendingKnockback = Mathf.Min(pendingKnockback + Time.deltaTime * 10, 0f);
            }
        }


        // The controller moves by this frame's displacement. The velocity read back afterwards
        // reflects what collisions allowed.
        _controller.move(_velocity * Time.deltaTime);

        // grab our current _velocity to use as a base for all calculations
        _velocity = _controller.velocity;

        // The run animation stops while pushing into a side collision.
        float normalizedSpeedBasedOnVelocity = Mathf.Abs(normalizedHorizontalSpeed);
        if (_controller.collisionState.left || _controller.collisionState.right)
        {
            normalizedSpeedBasedOnVelocity = 0;
        }

        _animator.SetFloat("Speed", normalizedSpeedBasedOnVelocity);
        _animator.SetFloat("VerticalSpeed", _velocity.y);

        // Previous values are stored before the flags are cleared, for the priority logic in the
        // next frame.
        prevLeft = left;
        prevRight = right;
        prevDirectionPriority = directionPriority;
        this.up = this.down = this.left = this.right = jump = jumpHold = false;

        // While passed out, the immunity flicker and the layer switch are skipped, and so is the
        // inWeb reset.
        if (state == PlayerState.PASSED_OUT)
            return;

        damageImmunityTimer.Update();
        if (damageImmunityTimer.IsRunning())
        {
            // t goes from 0 to 1 over the timer, so sin(t * 30) gives about 4.8 flicker cycles.
            // The "Player Immune" layer is used while the timer runs.
            float timer = damageImmunityTimer.GetTimer();
            float t = Mathf.InverseLerp(0f, damageImmunityTimer.value, timer);
            float sin = Mathf.Sin(t * 30.0f);
            sprite.color = new Color(1f, 1f, 1f, 0.5f + sin);
            gameObject.layer = LayerMask.NameToLayer("Player Immune");
        }
        else
        {
            sprite.color = Color.white;
            gameObject.layer = LayerMask.NameToLayer("Player");
        }

        inWeb = false;
    }

    private void Respawn()
    {
        // Only the first spawner whose spawned instance is this object respawns it. If none
        // matches, nothing happens.
        ResetableObjectSpawner[] spawners = FindObjectsOfType<ResetableObjectSpawner>();
        foreach (ResetableObjectSpawner spawner in spawners)
        {
            if (spawner.SpawnedObjectInstance == gameObject)
            {
                spawner.RespawnObject();
                return;
            }
        }
    }

    /// <summary>
    /// Open tolerance of ±0.1: 0.05 against 0 is true, and 0.1 against 0 is false.
    /// </summary>
    private bool Approximately(float a, float b)
    {
        if (a < b + 0.1f && a > b - 0.1f)
            return true;
        return false;
    }

    public bool IsFacingLeft()
    {
        return scale.x < 0;
    }

    private void Flip()
    {
        // The nudge runs before the scale is negated, so its raycast still uses the old facing.
        NudgePlayerAwayFromWall();
        scale = new Vector3(-scale.x, scale.y, scale.z);
        Transform indicator = PlayerIndicatorImage.transform;
        Vector3 indicatorScale = indicator.localScale;
        indicator.localScale = new Vector3(-indicatorScale.x, indicatorScale.y, indicatorScale.z);
    }

    private void NudgePlayerAwayFromWall()
    {
        // A Floor-layer hit within 0.5 in the facing direction moves the player 0.1 away from it.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, IsFacingLeft() ? Vector2.left : Vector2.right, 0.5f, LayerMask.GetMask("Floor"));
        if (hit)
        {
            float adder = IsFacingLeft() ? 0.1f : -0.1f;
            transform.position += new Vector3(adder, 0f, 0f);
        }
    }

    /// <summary>
    /// Only queues the jump. The flags are used in the next ALIVE Update.
    /// </summary>
    public void Jump(bool forceJump, bool boostedJump = false)
    {
        jump = true;

        this.forceJump = forceJump;
        this.boostedJump = boostedJump;
    }

    public void SetAlive()
    {
        state = PlayerState.ALIVE;
        stateTime = 0f;
        _animator.SetTrigger("Alive");
    }

    public void SetDead()
    {
        state = PlayerState.DEAD;
        _animator.SetTrigger("Dead");
        stateTime = 0f;
    }

    /// <summary>
    /// Returns early when already passed out, so stateTime is not restarted and recovery is not
    /// postponed.
    /// </summary>
    public void SetPassedOut()
    {
        if (state == PlayerState.PASSED_OUT)
            return;

        state = PlayerState.PASSED_OUT;
        _animator.SetTrigger("PassedOut");
        stateTime = 0f;

        damageImmunityTimer.Reset();

        groundHitParticle.Stop();
    }

    public void SetLaddering()
    {
        state = PlayerState.LADDERING;
        stateTime = 0f;
    }

    public void SetWallClimbing()
    {
        state = PlayerState.WALL_CLIMBING;
        stateTime = 0f;
    }

    public enum PlayerState
    {
        ALIVE,
        LADDERING,
        WALL_CLIMBING,
        PASSED_OUT,
        DEAD,
        OUT_OF_BOUNDS
    }

    public SpriteRenderer sprite;

    public Transform throwPosition;

    public PlayerState state;
    [GetComponent]
    private PlayerVariables playerVariables;
    [GetComponent]
    private BoxCollider2D myCollider;

    [Tooltip("How long the player stays immune after taking damage")]
    public Timer damageImmunityTimer;

    public ParticleSystem groundImpactParticle;
    public ParticleSystem groundHitParticle;
    public ParticleSystem DoubleJumpParticle;
    public ParticleSystem JumpGroundParticle;
    public ParticleSystem OutOfBoundsParticle;
    public ParticleSystem WallClimbParticle;
    public ParticleSystem WallJumpParticle;

    public float gravity = -30f;
    public float KickKnockback;
    public float SlideTackleVelocityBoost;
    public Transform WallClimbRaycastPosition;
    public float runSpeed = 8f;
    public float RunSpeedCharging = 10f;
    public float RunSpeedBlocking = 4f;
    private float stateTime = 0f;
    private float coyoteTime;
    private Rewired.Player rewiredPlayer;

    public float MaxJumpHoldTime = 0.15f;

    public float WallClimbDetectDistance = 0.6f;
    public float WallClimbDistance = 0.4f;
    public float WallJumpVelocityBoost = 10f;

    public float inAirDamping = 5f;
    public float jumpHeight = 3f;

    public Vector3 scale = new Vector3(5f, 5f, 2f);

    public AnimationCurve groundAccelerationDamp;
    public AnimationCurve groundDecelerationDamp;

    private float normalizedHorizontalSpeed = 0;
    [GetComponent]
    private Animator _animator;
    private RaycastHit2D _lastControllerColliderHit;
    private Vector3 _velocity;

    private float speed;
    private float accelerationTime;
    private float decelerationTime;

    private bool blocking;

    [Tooltip("The vertical velocity that damages the player")]
    public float fallDamageVelocity = 20f;

    private bool onScreenLeft;
    private bool onScreenRight;

    public float passedOutTime = 2f;
    private float touchTimer = 0f;
    private float wallClimbCoyoteTimer = 0f;
    private float wallClimbDropDownTimer = 0f;

    private float stepSoundDelayTime;
    private bool isFreezing = false;

    private GunInventory gunInventory;

    public PickUpable carryingItem;

    public LayerMask wallClimbMask;

    private Vector2 detachedFromGroundPosition;
    private Vector2 touchedGroundPosition;

    /// <summary>
    /// Ignored when dead or immune. A passOut hit only knocks out a player who survives it. The
    /// damage impulse is added to _velocity, but Update later sets x from speed, so only its
    /// vertical part reaches the next move. For example, health 3 and damage 1 without passOut
    /// leaves 2 and starts immunity, while health 1 and damage 1 gives 0 and death.
    /// </summary>
    public override void TakeDamage(Vector3 damageDir, int damage, bool passOut, bool freezeFrame)
    {
        if (state == PlayerState.DEAD || damageImmunityTimer.IsRunning())
            return;

        int health = playerVariables.Health - damage;
        if (health >= 1 && passOut)
        {
            SetPassedOut();
        }
        _velocity += damage * damageDir * 20f;
        playerVariables.Health = health;

        if (health < 1)
        {
            SetDead();
        }
        else
        {
            if (!passOut)
            {
                _animator.SetTrigger("Damaged");
                damageImmunityTimer.Reset();
            }
        }

        GameEventManager.HealthDidUpdateEvent();

        if (freezeFrame)
            StartCoroutine(FreezeDamage(0.1f));
    }

    private IEnumerator FreezeDamage(float freezeTime)
    {
        // Updating the animator with zero time before disabling it lets the trigger just set take
        // effect before the pose freezes.
        _animator.Update(0f);
        isFreezing = true;
        _controller.rigidBody2D.simulated = false;
        _animator.enabled = false;
        yield return new WaitForSeconds(freezeTime);
        _controller.rigidBody2D.simulated = true;
        _animator.enabled = true;
        isFreezing = false;
    }

    public PlayerVariables GetPlayerVariables()
    {
        return playerVariables;
    }

    /// <summary>
    /// Bundles the TakeDamage arguments into one value, since SendMessage passes only one
    /// parameter.
    /// </summary>
    public struct DamageValues
    {
        public Vector3 DamageDir;
        public int Damage;
        public bool PassOut;
        public bool FreezeFrame;
    }

    public void TakeDamageWithValues(DamageValues damageValues)
    {
        TakeDamage(damageValues.DamageDir, damageValues.Damage, damageValues.PassOut, damageValues.FreezeFrame);
    }

    public void TakeDamage(Vector3 damageDir)
    {
        TakeDamage(damageDir, 1, false, false);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("LevelLimits"))
        {
            OutOfBounds();
        }
        else if (collider.gameObject.layer == LayerMask.NameToLayer("EnemyHead"))
        {
            // The other player is found two parents above the head collider.
            PlayerLogic enemyLogic = collider.transform.parent.parent.GetComponent<PlayerLogic>();

            if (enemyLogic.damageImmunityTimer.IsRunning())
                return;

            // A stomp counts only while falling (vertical velocity below -0.1) and not jumping
            // this frame.
            if (jump || _velocity.y >= -0.1f)
                return;

            // The stomper bounces after a short freeze. The other player takes zero damage but
            // passes out, with a freeze frame.
            FreezeJump();

            DamageValues dmgValues = new DamageValues
            {
                DamageDir = Vector3.zero,
                Damage = 0,
                PassOut = true,
                FreezeFrame = true
            };
            enemyLogic.SendMessage("TakeDamageWithValues", dmgValues, SendMessageOptions.RequireReceiver);
        }

        else if (collider.gameObject.layer == LayerMask.NameToLayer("EnemyDamageArea"))
        {
            // The direction points from the hazard to the player, and the hit does 1 damage.
            Vector2 damageDir = transform.position - collider.gameObject.transform.position;
            TakeDamage(damageDir);
        }
        else if (collider.gameObject.layer == LayerMask.NameToLayer("EnemyAwakeRadius"))
        {
            // RequireReceiver makes Unity log an error when the parent has no SetAlive.
            collider.gameObject.transform.parent.SendMessage("SetAlive", null, SendMessageOptions.RequireReceiver);
        }
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("EnemyAttackRadius"))
        {
            Vector2 distance = transform.position - collider.gameObject.transform.position;

            // The spider's Jump receives true when the player's x is greater than the attack
            // collider's x.
            bool left = true;
            if (distance.x > 0)
            {
                left = false;
            }
            collider.gameObject.transform.parent.GetComponent<Spider>().Jump(!left);
        }
    }

    private void OutOfBounds()
    {
        state = PlayerState.OUT_OF_BOUNDS;
        stateTime = 0f;
        // Physics is disabled, and Update respawns the player after 2 seconds.
        _controller.rigidBody2D.simulated = false;

        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.OutOfBounds);
        SingletonBehaviour<Screenshake>.Instance.ScreenShake(0.2f, 0.1f);

        OutOfBoundsParticle.Play();
    }

    public bool IsAlive()
    {
        return state == PlayerState.ALIVE;
    }

    /// <summary>
    /// True only when moving horizontally at 0.1 or more while grounded.
    /// </summary>
    public bool CanEscort()
    {
        return Mathf.Abs(_velocity.x) >= 0.1f && _controller.isGrounded;
    }

    public void Kick(float chargeTimer, float knockbackFactor)
    {
        if (ChargeAudioSource.isPlaying)
        {
            ChargeAudioSource.Stop();
        }

        // For example, chargeTimer 1 gives a factor of 2, a 0.1 second freeze and a screen shake
        // of 0.1 and 0.05.
        float chargeFactor = chargeTimer + 1f;
        FreezeKick(0.05f * chargeFactor, chargeFactor, knockbackFactor);
    }

    private void FreezeKick(float freezeTime, float chargeFactor, float knockbackFactor)
    {
        StartCoroutine(DoFreezeKick(freezeTime, chargeFactor, knockbackFactor));
    }

    /// <summary>
    /// Kept so KickImpactAnimationEvent can pass the strength of the last kick to BallHit.
    /// </summary>
    private float lastChargeFactor = 0f;

    private IEnumerator DoFreezeKick(float freezeTime, float chargeFactor, float knockbackFactor)
    {
        lastChargeFactor = chargeFactor;
        isFreezing = true;
        // The knockback points opposite the facing, so a player facing left is pushed right. It
        // blocks input until it decays to within 0.1 of zero.
        pendingKnockback = (IsFacingLeft() ? KickKnockback : -KickKnockback) * chargeFactor * knockbackFactor;
        _controller.rigidBody2D.simulated = false;
        _animator.SetTrigger("Kick");
        yield return new WaitForSeconds(freezeTime);
        _controller.rigidBody2D.simulated = true;
        isFreezing = false;
        SingletonBehaviour<Screenshake>.Instance.ScreenShake(0.05f * chargeFactor, 0.025f * chargeFactor);
    }

    private void FreezeJump()
    {
        // After a 0.05 second freeze, this queues a forced boosted jump.
        StartCoroutine(DoFreezeJump(0.05f));
    }

    private IEnumerator DoFreezeJump(float freezeTime)
    {
        isFreezing = true;
        _controller.rigidBody2D.simulated = false;
        _animator.enabled = false;
        yield return new WaitForSeconds(freezeTime);
        _controller.rigidBody2D.simulated = true;
        _animator.enabled = true;
        isFreezing = false;
        Jump(true, true);
    }

    public void KickImpactAnimationEvent()
    {
        BallHit.KickImpactAnimationEvent(lastChargeFactor);
    }

    public bool IsGrounded()
    {
        return _controller.isGrounded;
    }
}
