/*
 * Builds a player GameObject entirely in code. The root gets a kinematic body, a small box
 * collider, a CharacterController2D, an Animator and PlayerLogic. Child objects carry the body
 * sprite, an indicator, a body-contact collider, a kick trigger with its target and charge
 * indicators, a head hit box, a DPad, audio sources and particle systems. The components returned
 * while building are assigned straight into PlayerLogic and BaseballHit fields, so the finished
 * prefab holds all those references. Before building, it ensures that two sprite sheets each load
 * at least one sprite.
 */
using DigitalRubyShared;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public static class PlayerPrefab
{
    public const string BodySprite = "player_0";

    public static GameObject Build()
    {
        // Each sheet that loads no sprites gets the body sprite registered under its name, so a
        // later load of either sheet returns at least one sprite; a sheet that already has sprites
        // is left untouched.
        foreach (var sheet in new[] { "human1", "human2" })
        {
            if (Resources.LoadAll<Sprite>(sheet).Length == 0)
            {
                Resources.Register(sheet, Sprite.Create(BodySprite));
            }
        }

        var prefab = Host.CreatePrefab("Player");
        prefab.tag = "Player";
        prefab.layer = LayerMask.NameToLayer("Player");
        var root = prefab.transform;
        // Children inherit this scale, so a 0.6 by 1.6 collider below spans 3 by 8 world units on
        // x and y.
        root.localScale = new Vector3(5f, 5f, 2f);

        var body = Make.Add<SpriteRenderer>("Sprite", root);
        body.sprite = Sprite.Create(BodySprite);
        var reskin = body.gameObject.AddComponent<ReskinAnimation>();
        var indicator = Make.Add<SpriteRenderer>("Indicator", root, new Vector3(0f, 0.28f, 0f));
        indicator.sprite = Sprite.Create("player_indicator");

        // Body-contact collider, put on the same layer as the root so that its layer-based
        // collisions match the player's own.
        var hitEachOther = Make.Object("HitEachOther", root);
        hitEachOther.layer = prefab.layer;
        hitEachOther.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.6f);

        // The kick area is a trigger 2.4 wide and 1.2 tall, offset slightly below the root. It
        // parents both the target indicator and the charge indicator, and it gets the PlayerLogic
        // reference once that component exists further down.
        var kickArea = Make.Add<BaseballHit>("BaseballHit", root, new Vector3(0f, -0.04f, 0f));
        var kickTrigger = kickArea.gameObject.AddComponent<BoxCollider2D>();
        kickTrigger.isTrigger = true;
        kickTrigger.size = new Vector2(2.4f, 1.2f);
        var target = Make.Object("TargetIndicator", kickArea.transform);
        target.AddComponent<Animator>();
        var targetIndicator = target.AddComponent<TargetIndicator>();
        targetIndicator.ChangeAngleHeldDelay = 0.2f;
        targetIndicator.WidgetMaxShowTime = 1f;
        var charge = Make.Object("KickIndicator", kickArea.transform);
        var chargeIndicator = charge.AddComponent<KickIndicator>();
        chargeIndicator.Animator = charge.AddComponent<Animator>();
        chargeIndicator.Image = charge.AddComponent<Image>();
        // Three power sprites are listed in the order low, mid, high.
        chargeIndicator.PowerColorings = new[] { Sprite.Create("power_low"), Sprite.Create("power_mid"), Sprite.Create("power_high") };
        kickArea.TargetIndicator = targetIndicator;
        kickArea.ChargeIndicator = chargeIndicator;
        kickArea.EscortForce = 30f;
        kickArea.BaseballHitParticle = Particle("KickParticle", kickArea.transform);
        kickArea.KickAudioSource = Audio("KickAudio", kickArea.transform, 0.3f);

        // The head hit box is solid and on the player layer. Its Head child is a thinner trigger
        // on the EnemyHead layer, so the same spot has one non-trigger collider and one trigger,
        // each on a different layer.
        var headHit = Make.Add<HeadHit>("HeadHit", root, new Vector3(0f, 0.16f, 0f));
        headHit.gameObject.layer = prefab.layer;
        headHit.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.3f);
        headHit.AutoKick = true;
        headHit.BaseballHitParticle = Particle("HeadHitParticle", headHit.transform);
        var head = Make.Object("Head", headHit.transform);
        head.layer = LayerMask.NameToLayer("EnemyHead");
        var headTrigger = head.AddComponent<BoxCollider2D>();
        headTrigger.isTrigger = true;
        headTrigger.size = new Vector2(0.6f, 0.2f);

        var dpad = Make.Add<FingersDPadScript>("DPad", root);

        prefab.AddComponent<Rigidbody2D>().isKinematic = true;
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.12f, 0.32f);
        var controller = prefab.AddComponent<CharacterController2D>();
        controller.platformMask = LayerMask.GetMask("Default", "Floor", "Ground");
        // Attaches an event named Kick to the root Animator, naming KickImpactAnimationEvent as
        // its handler.
        prefab.AddComponent<Animator>().AttachEvent("Kick", "KickImpactAnimationEvent");
        prefab.AddComponent<PlayerVariables>();
        prefab.AddComponent<GunInventory>();

        var player = prefab.AddComponent<PlayerLogic>();
        kickArea.PlayerLogic = player;
        player.sprite = body;
        player.PlayerIndicatorImage = indicator;
        player.ReskinAnimation = reskin;
        player.DPadScript = dpad;
        player.BallHit = kickArea;
        player.TargetIndicator = targetIndicator;
        player.PlayerHitEachOtherCollider = hitEachOther;
        player.WallClimbRaycastPosition = Make.Object("WallClimbRaycast", root, new Vector3(0f, 0.08f, 0f)).transform;
        player.throwPosition = Make.Object("ThrowPosition", root, new Vector3(0.12f, 0.04f, 0f)).transform;
        player.wallClimbMask = LayerMask.GetMask("Floor");
        player.jumpHeight = 14f;
        player.KickKnockback = 4f;
        player.StepSoundDelay = 0.3f;
        // A non-continuous Timer with value 2 is used for damage immunity.
        player.damageImmunityTimer = new Timer { value = 2f, continuous = false };
        // Acceleration damping rises from 0.25 at time 0 to 1 at 0.15. Deceleration damping falls
        // from 0.5 at time 0 to 0 at 0.15.
        player.groundAccelerationDamp = new AnimationCurve(new Keyframe(0f, 0.25f), new Keyframe(0.15f, 1f));
        player.groundDecelerationDamp = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(0.15f, 0f));

        player.JumpAudioSource = Audio("JumpAudio", root, 0.3f);
        player.DoubleJumpAudioSource = Audio("DoubleJumpAudio", root, 0.3f);
        player.LandingAudioSource = Audio("LandingAudio", root, 0.2f);
        // ChargeAudio is given a seconds value of 3, while every other clip gets between 0.1 and
        // 0.3.
        player.ChargeAudioSource = Audio("ChargeAudio", root, 3f);
        player.ChargeUpAudioSource = Audio("ChargeUpAudio", root, 0.3f);
        player.Steps = new[] { Audio("Step1", root, 0.1f), Audio("Step2", root, 0.1f) };

        player.groundImpactParticle = Particle("GroundImpact", root);
        player.groundHitParticle = Particle("GroundHit", root);
        player.DoubleJumpParticle = Particle("DoubleJump", root);
        player.JumpGroundParticle = Particle("JumpGround", root);
        player.OutOfBoundsParticle = Particle("OutOfBounds", root);
        player.WallClimbParticle = Particle("WallClimb", root);
        player.WallJumpParticle = Particle("WallJump", root);
        return prefab;
    }

    private static ParticleSystem Particle(string name, Transform parent)
    {
        return Make.Add<ParticleSystem>(name, parent);
    }

    /// <summary>
    /// Adds an AudioSource child named after the sound, and gives it the clip that Make.Clip
    /// returns for the same name and seconds value.
    /// </summary>
    private static AudioSource Audio(string name, Transform parent, float seconds)
    {
        var source = Make.Add<AudioSource>(name, parent);
        source.clip = Make.Clip(name, seconds);
        return source;
    }
}
