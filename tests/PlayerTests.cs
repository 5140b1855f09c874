/*
 * Drives the Red and Blue players in the "Arena" scene through Rewired player 0 and checks
 * running, jumping, wall climbing, kicking, heading, the camera, damage and respawns. Play writes
 * the match settings, loads the scene and waits 2.5 seconds so the round is running. Players sorts
 * by Rewired id, so index 0 is Red and 1 is Blue. Hold sets an action, runs the host and clears
 * the action without running again, so the release takes effect in whatever runs next. As used
 * here, action 0 moves, 2 jumps, 5 charges and kicks, and 6 and 7 raise and lower the aim.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;
using Team = UI_SelectTeamMenu.PlayerTeam;

public class PlayerTests : EngineTest
{
    /// <summary>
    /// Every input in this file goes to Rewired player 0, which Play places on Red.
    /// </summary>
    private static readonly Player input = ReInput.players.GetPlayer(0);

    private static PlayerLogic[] Play(BallOption ball = BallOption.Soccer)
    {
        var settings = new GameObject("Cache").AddComponent<MatchSettingsCache>().MatchSettings;
        settings.BallOption = ball;
        // A 300 second round keeps the clock from running out during any test.
        settings.RoundLengthInSeconds = 300;
        settings.PlayerSlots.Add(new UI_SelectTeamMenu.PlayerSlot { PlayerTeam = Team.TeamRed, RewiredPlayerId = 0 });
        settings.PlayerSlots.Add(new UI_SelectTeamMenu.PlayerSlot { PlayerTeam = Team.TeamBlue, RewiredPlayerId = 1 });
        Load("Arena");
        Host.Run(2.5f, Boot.Frame);
        return Players();
    }

    private static PlayerLogic[] Players() => Object.FindObjectsOfType<PlayerLogic>().OrderBy(p => p.RewiredPlayerId).ToArray();

    private static Baseball Ball() => Object.FindObjectOfType<Baseball>();

    private static void Hold(int action, float seconds)
    {
        input.SetAction(action, 1f);
        Host.Run(seconds, Boot.Frame);
        input.SetAction(action, 0f);
    }

    /// <summary>
    /// Using Boot.Frame as the duration makes this a press of about one frame.
    /// </summary>
    private static void Tap(int action) => Hold(action, Boot.Frame);

    private static void Hurt(PlayerLogic player)
    {
        // A box named "EnemyDamageArea" is placed one unit right of the player and destroyed after
        // 0.1 seconds. The extra frame is needed because Unity's Destroy takes effect at the end
        // of the frame.
        var area = Make.Box("EnemyDamageArea", null, player.transform.position + Vector3.right, Vector2.one, "EnemyDamageArea", true);
        Host.Run(0.1f, Boot.Frame);
        Object.Destroy(area);
        Host.RunFrame(Boot.Frame);
    }

    private static void ClimbTheLeftWall(PlayerLogic player)
    {
        // Running left for 1.2 seconds reaches the wall at x = -16.7. Jumping while still pushing
        // left starts the climb, and the input is cleared afterwards.
        input.SetAction(0, -1f);
        Host.Run(1.2f, Boot.Frame);
        Assert.Equal(-16.7f, player.transform.position.x, 0.01f);
        Tap(2);
        input.SetAction(0, -1f);
        Host.Run(0.5f, Boot.Frame);
        input.SetAction(0, 0f);
    }

    /// <summary>
    /// Only x and y are compared, within 0.2 units.
    /// </summary>
    private static bool At(PlayerLogic player, float x, float y) => ((Vector2)player.transform.position - new Vector2(x, y)).magnitude < 0.2f;

    private static Vector3 KickBall(PlayerLogic player)
    {
        // The ball is placed one unit right, one tap of action 6 raises the aim, and action 5 is
        // held half a second to charge and then released. The ball's velocity 0.3 seconds later is
        // returned.
        Ball().transform.position = player.transform.position + Vector3.right;
        Tap(6);
        Hold(5, 0.5f);
        Host.Run(0.3f, Boot.Frame);
        return Ball().Body.velocity;
    }

    [Fact]
    public void PlayersAppearAtTheirSpawnersWithTheirTeamSkinAndRunJumpAndLand()
    {
        var players = Play();
        var red = players[0];
        Assert.Equal(2, players.Length);
        // The spawners sit at x = -12 and 12 at height -8.2. Each team gets its own sprite sheet,
        // and Blue's collider gets its own layer.
        Assert.True(At(red, -12f, -8.2f) && At(players[1], 12f, -8.2f));
        Assert.Same(Resources.LoadAll<Sprite>("human1")[0], red.sprite.sprite);
        Assert.Same(Resources.LoadAll<Sprite>("human2")[0], players[1].sprite.sprite);
        Assert.Equal(LayerMask.NameToLayer("Player_2"), players[1].PlayerHitEachOtherCollider.layer);

        // Half a second of running takes Red from -12 to between -9 and -8.
        Hold(0, 0.5f);
        Assert.InRange(red.transform.position.x, -9f, -8f);
        Assert.True(red.IsGrounded());
        Tap(2);
        Assert.True(red.JumpAudioSource.isPlaying);
        Host.Run(0.3f, Boot.Frame);
        Assert.True(red.transform.position.y > -6f && !red.IsGrounded());
        // 1.3 seconds after the jump Red is grounded again at -8.2, with the impact particle
        // playing.
        Host.Run(1f, Boot.Frame);
        Assert.True(red.IsGrounded() && red.groundImpactParticle.isPlaying);
        Assert.Equal(-8.2f, red.transform.position.y, 0.01f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheTouchDPadMovesThePlayerWhileItIsPanned()
    {
        var red = Play()[0];
        for (var i = 0; i < 30; i++)
        {
            // The pan handler is called directly once per frame, as a held touch would report it.
            red.DPadScript.DPadItemPanned(red.DPadScript, DigitalRubyShared.FingersDPadItem.Right, null);
            Host.RunFrame(Boot.Frame);
        }
        Assert.InRange(red.transform.position.x, -11f, -6f);
        Assert.False(red.IsFacingLeft());
    }

    [Fact]
    public void AChargedReleaseAtTheBallKicksItAlongTheAimedAngle()
    {
        var red = Play()[0];
        var velocity = KickBall(red);
        // Equal x and y mean the ball left along the (1, 1) aim at 45 degrees, at a speed near 40.
        // The kicker ends left of its -12 spawn.
        Assert.Equal(velocity.x, velocity.y, 0.01f);
        Assert.InRange(velocity.magnitude, 38f, 42f);
        Assert.Same(red, Ball().LastTouchedPlayer);
        Assert.True(red.BallHit.BaseballHitParticle.isPlaying && red.BallHit.KickAudioSource.isPlaying);
        Assert.True(red.transform.position.x < -12f);
    }

    [Fact]
    public void AMovingBallStretchesAndShakesTheCameraWhichFollowsItOutOfItsDeadZone()
    {
        var red = Play(BallOption.Tennis)[0];
        var camera = Object.FindObjectOfType<CameraManager>();
        camera.AllowFollow = true;
        camera.CameraFollowSpeed = 5f;
        // The 30 by 10 dead zone holds the resting ball horizontally, so x stays 0 while y settles
        // between -3.7 and -3.2.
        camera.DeadZoneSize = new Vector2(30f, 10f);
        camera.Target = Ball().transform;
        Ball().transform.position = red.transform.position + Vector3.right;
        Host.Run(0.5f, Boot.Frame);
        Assert.Equal(0f, camera.transform.position.x);
        Assert.InRange(camera.transform.position.y, -3.7f, -3.2f);

        KickBall(red);
        // After the kick the sprite is stretched long and thin and the camera x leaves 0 in the
        // shake. 0.3 seconds later x is back to 0 and y has risen with the ball.
        var stretch = Ball().transform.Find("Sprite").localScale;
        Assert.True(stretch.y > 20f && stretch.x < 0.1f);
        Assert.NotEqual(0f, camera.transform.position.x);
        Host.Run(0.3f, Boot.Frame);
        Assert.Equal(0f, camera.transform.position.x);
        Assert.True(camera.transform.position.y > -2f);
    }

    [Theory]
    [InlineData(1920, 1080, FullScreenMode.ExclusiveFullScreen, 11f)]
    [InlineData(1680, 1050, FullScreenMode.ExclusiveFullScreen, 12f)]
    [InlineData(1024, 768, FullScreenMode.Windowed, 14.5f)]
    public void TheCameraIsSizedByTheScreensAspect(int width, int height, FullScreenMode mode, float size)
    {
        // The resolution is set before Play, so the camera's orthographic size reflects this
        // aspect when the scene loads.
        Screen.SetResolution(width, height, mode);
        Play();
        Assert.Equal(size, Object.FindObjectOfType<CameraManager>().MainCamera.orthographicSize);
    }

    [Fact]
    public void ADoubleJumpIsAllowedOnceUntilLanding()
    {
        var red = Play()[0];
        // Two rounds show the double jump returning after landing. In each round the second tap in
        // the air gives a fast rise, and the third tap is ignored while falling.
        for (var landing = 0; landing < 2; landing++)
        {
            Tap(2);
            Host.Run(0.4f, Boot.Frame);
            Tap(2);
            Assert.True(red.GetVelocity().y > 10f && red.DoubleJumpParticle.isPlaying);
            Host.Run(0.6f, Boot.Frame);
            Tap(2);
            Assert.True(red.GetVelocity().y < 0f);
            Host.Run(2f, Boot.Frame);
            Assert.True(red.IsGrounded());
        }
    }

    [Fact]
    public void APlayerJumpingAtAWallClimbsItAndJumpsOffTheOtherWay()
    {
        var red = Play()[0];
        ClimbTheLeftWall(red);
        // After a jump from the climb the player is ALIVE, faces right and moves up and away from
        // the left wall.
        Assert.Equal(PlayerLogic.PlayerState.WALL_CLIMBING, red.state);
        Assert.True(red.WallClimbParticle.isPlaying);

        Tap(2);
        Host.Run(0.05f, Boot.Frame);
        Assert.Equal(PlayerLogic.PlayerState.ALIVE, red.state);
        Assert.True(!red.IsFacingLeft() && red.WallJumpParticle.isPlaying);
        Assert.True(red.GetVelocity().x > 5f && red.GetVelocity().y > 15f);
    }

    [Theory]
    [InlineData(false, 1f / 30f)]
    [InlineData(true, 1f / 40f)]
    public void AKickOrAWallJumpSettlesAtALowerFrameRate(bool wallJump, float frame)
    {
        var red = Play()[0];
        // The wall jump is pressed for one frame at the given frame length, while the kick goes
        // through KickBall at Boot.Frame.
        if (wallJump)
        {
            ClimbTheLeftWall(red);
            input.SetAction(2, 1f);
            Host.RunFrame(frame);
            input.SetAction(2, 0f);
        }
        else
        {
            KickBall(red);
        }
        // x must not drift for another half second after two seconds, and running right must still
        // cover more than two units, so nothing left from the kick or wall jump holds the player.
        Host.Run(2f, frame);
        var x = red.transform.position.x;
        Host.Run(0.5f, frame);
        Assert.Equal(x, red.transform.position.x);
        input.SetAction(0, 1f);
        Host.Run(0.5f, frame);
        input.SetAction(0, 0f);
        Assert.True(red.transform.position.x > x + 2f);
    }

    [Fact]
    public void EnemyDamageHurtsWithoutPassingOutThenLeavesThePlayerImmuneAndTheLastHealthKillsIt()
    {
        var red = Play()[0];
        // With health 2, the first hit leaves 1 and puts the player on "Player Immune". A hit
        // while immune changes nothing. After 2 seconds the layer is "Player" again and the last
        // point kills.
        red.GetPlayerVariables().Health = 2;
        Hurt(red);
        Assert.Equal(PlayerLogic.PlayerState.ALIVE, red.state);
        Assert.Equal(1, red.GetPlayerVariables().Health);
        Assert.Equal(LayerMask.NameToLayer("Player Immune"), red.gameObject.layer);
        Hurt(red);
        Assert.Equal(1, red.GetPlayerVariables().Health);
        Host.Run(2f, Boot.Frame);
        Assert.Equal(LayerMask.NameToLayer("Player"), red.gameObject.layer);
        Hurt(red);
        Assert.Equal(PlayerLogic.PlayerState.DEAD, red.state);
        Assert.Equal(0, red.GetPlayerVariables().Health);
    }

    [Fact]
    public void APlayerOutOfBoundsRespawnsAtItsSpawnerAfterTwoSeconds()
    {
        var red = Play()[0];
        // At the spawner's x below the field, the out of bounds state shows by 1.5 seconds and the
        // player is replaced by about 2.1 seconds.
        red.transform.position = new Vector3(-12f, -14f);
        Host.Run(1.5f, Boot.Frame);
        Assert.Equal(PlayerLogic.PlayerState.OUT_OF_BOUNDS, red.state);
        Assert.True(red.OutOfBoundsParticle.isPlaying);
        Host.Run(0.6f, Boot.Frame);
        // Unity's overloaded == makes the destroyed player compare equal to null.
        Assert.True(red == null);
        var respawned = Players()[0];
        Assert.True(At(respawned, -12f, -8.1f));
        Assert.Equal(Team.TeamRed, respawned.PlayerTeam);
        Assert.Equal(PlayerLogic.PlayerState.ALIVE, respawned.state);
    }

    [Fact]
    public void FallingOnAnotherPlayersHeadPassesItOutAndBouncesOff()
    {
        var players = Play();
        // Blue starts three units above Red and lands on its head. Red passes out with health 4,
        // and Blue bounces upward.
        players[1].transform.position = players[0].transform.position + new Vector3(0f, 3f);
        Host.Run(0.5f, Boot.Frame);
        Assert.Equal(PlayerLogic.PlayerState.PASSED_OUT, players[0].state);
        Assert.Equal(4, players[0].GetPlayerVariables().Health);
        Assert.True(players[1].GetVelocity().y > 10f);
    }

    [Fact]
    public void ABallAtAPlayersHeadIsHeadedAwayFromIt()
    {
        var red = Play()[0];
        // A ball at Red's head is sent upward, and the HeadHit particle plays.
        Ball().transform.position = red.transform.position + new Vector3(0.3f, 1.4f);
        Host.Run(0.1f, Boot.Frame);
        Assert.True(Ball().Body.velocity.y > 5f);
        Assert.True(red.GetComponentInChildren<HeadHit>().BaseballHitParticle.isPlaying);
    }

    [Fact]
    public void APlayerEscortsTheBallOnlyWhileRunningOnTheGround()
    {
        var red = Play()[0];
        Ball().transform.position = red.transform.position + Vector3.right;
        // Running into the ball pushes it along and makes Red its last toucher.
        Hold(0, 0.3f);
        Assert.True(Ball().Body.velocity.x > 1f);
        Assert.Same(red, Ball().LastTouchedPlayer);
        Host.Run(0.5f, Boot.Frame);
        // A still ball beside a player who is not running stays at zero velocity.
        StillBallBeside(red);
        Assert.Equal(Vector2.zero, Ball().Body.velocity);

        // Action 0 stays set through Tap, so Red jumps while running right. In the air, the ball
        // beside Red is not pushed.
        input.SetAction(0, 1f);
        Tap(2);
        input.SetAction(0, 1f);
        Host.Run(0.2f, Boot.Frame);
        StillBallBeside(red);
        input.SetAction(0, 0f);
        Assert.False(red.IsGrounded());
        Assert.Equal(Vector2.zero, Ball().Body.velocity);
    }

    /// <summary>
    /// The ball is zeroed, placed one unit right of the player, and given 0.1 seconds for contact
    /// to act.
    /// </summary>
    private static void StillBallBeside(PlayerLogic player)
    {
        Ball().Body.velocity = Vector2.zero;
        Ball().transform.position = player.transform.position + Vector3.right;
        Host.Run(0.1f, Boot.Frame);
    }

    [Fact]
    public void TheAimStopsAtItsHighestAndLowestAngles()
    {
        var aim = Play()[0].TargetIndicator;
        // The default aim is (1, 0.75). Holding up stops at (1, 1), and holding down for two
        // seconds stops at (1, -0.5).
        Assert.Equal(new Vector2(1f, 0.75f), aim.KickDirection);
        Hold(6, 1f);
        Assert.Equal(new Vector2(1f, 1f), aim.KickDirection);
        Hold(7, 2f);
        Assert.Equal(new Vector2(1f, -0.5f), aim.KickDirection);
    }

    [Fact]
    public void AChargeIsCappedAndHeldTooLongIsPreventedUntilReleased()
    {
        var red = Play()[0];
        var indicator = red.BallHit.ChargeIndicator;
        // The charge is half full after one second, with blinking and the charge sound. Held to
        // 3.5 seconds, it drops to 0.
        input.SetAction(5, 1f);
        Host.Run(1f, Boot.Frame);
        Assert.Equal(0.5f, indicator.Image.fillAmount);
        Assert.True(indicator.Animator.GetBool("Blinking") && red.ChargeAudioSource.isPlaying);
        Host.Run(2.5f, Boot.Frame);
        Assert.Equal(0f, indicator.Image.fillAmount);
        // After a release and one frame, a new hold charges again.
        input.SetAction(5, 0f);
        Host.RunFrame(Boot.Frame);
        Hold(5, 0.3f);
        Assert.True(indicator.Image.fillAmount > 0.1f);
    }
}
