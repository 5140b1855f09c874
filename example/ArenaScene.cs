/*
 * Builds the soccer arena scene and its target-practice variant at run time. Both public entry
 * points call one private Build. It first makes and caches five ball prefabs and a player spawner
 * prefab in a static array. It then puts managers, camera, audio, two HUDs, pause and win menus,
 * four player spawn points, the field colliders and, for practice only, three targets under a
 * single root. The root stays inactive while everything is wired and is switched on only as the
 * last step. Ball, Hud, Scores and Menu are factories, each returning one configured object or
 * component.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class ArenaScene
{
    /// <summary>
    /// Kept across builds. Indices 0 to 4 hold the balls in the order Soccer, Basketball, Baseball,
    /// Tennis, Volleyball, and index 5 holds the player spawner; the spawner loop and the ball list
    /// below both rely on that order.
    /// </summary>
    private static GameObject[] prefabs;

    public static void Build()
    {
        Build(false);
    }

    public static void BuildTargets()
    {
        Build(true);
    }

    /// <summary>
    /// targets picks the practice layout. It names the root "Targets", marks the match as a
    /// tutorial, hides the normal HUD instead of the practice one, gives the first spawner a
    /// red-team slot and adds targets.
    /// </summary>
    private static void Build(bool targets)
    {
        // Prefabs are created once per process. The cache is rebuilt when it is missing or when
        // its first entry compares equal to null, which is how Unity reports a destroyed object.
        if (prefabs == null || prefabs[0] == null)
        {
            var spawner = Host.CreatePrefab("PlayerSpawner");
            spawner.AddComponent<PlayerObjectSpawner>().PlayerPrefab = PlayerPrefab.Build();
            prefabs = new[] { Ball("Soccer"), Ball("Basketball"), Ball("Baseball"), Ball("Tennis"), Ball("Volleyball"), spawner };
        }
        var root = Make.Object(targets ? "Targets" : "Arena");
        // While the root is inactive, components added beneath it don't run Awake or OnEnable.
        // They start only at the final SetActive(true), when every reference assigned in this
        // method is already in place.
        root.SetActive(false);
        var at = root.transform;

        Make.Add<MatchLogic>("MatchLogic", at).IsTutorialMatch = targets;
        Make.Add<TimeManager>("TimeManager", at);
        Make.Add<PlayerControllerActivityManager>("PlayerControllerActivityManager", at);
        Make.Add<EventSystem>("EventSystem", at);
        var camera = Make.Add<CameraManager>("CameraManager", at, new Vector3(0f, 0f, -10f));
        camera.MainCamera = camera.gameObject.AddComponent<Camera>();
        camera.EnableOrthoSizeSetup = true;
        camera.OrthoSizeFullHD = 11f;
        camera.OrthoSizeMonitor = 12f;
        camera.OrthoSizeCRT = 14.5f;
        camera.OrthoSizeOther = 12f;
        camera.gameObject.AddComponent<Screenshake>();
        var music = Make.Add<MusicPlayer>("MusicPlayer", at);
        music.m_source = music.gameObject.AddComponent<AudioSource>();
        var audio = Make.Add<AudioManager>("AudioManager", at);
        audio.AudioMixer = AudioMixer.Create("Master", "Master/Music", "Master/Sound");
        // Reflection gives every public AudioClipData field of AudioManager a silent half-second
        // clip named after the field, which is 22050 samples at 44100 Hz. Steps is an array, so
        // this type filter skips it and it is set on its own.
        foreach (var field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClipData)))
        {
            field.SetValue(audio, Make.ClipData(field.Name, 0.5f));
        }
        audio.Steps = new[] { Make.ClipData("Step", 0.2f) };

        var global = Make.Add<UI_Global>("UI_Global", at);
        global.OverlayImage = Make.Add<Image>("Overlay", global.transform);
        global.animator = Make.Animated(global.gameObject, "Active", "OnAnimationFinished");

        var ingame = Make.Add<UI_Ingame>("UI_Ingame", at);
        ingame.Hud = Hud("Hud", ingame.transform);
        ingame.HudTargets = Hud("HudTargets", ingame.transform);
        (targets ? ingame.Hud : ingame.HudTargets).gameObject.SetActive(false);
        ingame.PauseMenu = Menu<UI_MenuParent>("PauseMenu", ingame.transform);
        Make.Add<Text>("PauseTitle", ingame.PauseMenu.transform).text = "PAUSED";
        Make.Item<UI_ResumeGameButton>("ResumeButton", ingame.PauseMenu.transform, "Resume");
        var back = Make.Item<UI_LevelButton>("MenuButton", ingame.PauseMenu.transform, "Back to the menu");
        back.SceneName = "Menu";
        back.ResumeGameAndResetTimeScale = true;
        ingame.WinMenu = Menu<UI_WinMenu>("WinMenu", ingame.transform);
        ingame.WinMenu.WinnerText = Make.Add<Text>("WinnerText", ingame.WinMenu.transform);
        Make.Item<UI_RematchButton>("RematchButton", ingame.WinMenu.transform, "Rematch");
        var winBack = Make.Item<UI_LevelButton>("MenuButton", ingame.WinMenu.transform, "Back to the menu");
        winBack.SceneName = "Menu";
        winBack.ResumeGameAndResetTimeScale = true;

        // Take(5) passes the spawner only the balls and leaves out the player spawner at index 5.
        Make.Add<BallObjectSpawner>("BallObjectSpawner", at, new Vector3(0f, -8f)).BallPrefabs = prefabs.Take(5).ToArray();
        // SpawnPriority is the loop index, so the priorities run from 0 at (-12, -8), then (12,
        // -8), then (-6, -8), to 3 at (6, -8).
        var cells = new[] { new Vector3Int(-12, -8, 0), new Vector3Int(12, -8, 0), new Vector3Int(-6, -8, 0), new Vector3Int(6, -8, 0) };
        for (var i = 0; i < cells.Length; i++)
        {
            var tile = ScriptableObject.CreateInstance<PlayerSpawnerTile>();
            tile.SpawnPriority = i;
            // Each cell gets its own copy of the spawner prefab at the cell's x and y, parented
            // under the root. The tile receives that copy and the cell through StartUp.
            var spawner = Object.Instantiate(prefabs[5], new Vector3(cells[i].x, cells[i].y), Quaternion.identity, at);
            tile.StartUp(cells[i], new ITilemap(), spawner);
            if (targets && i == 0)
            {
                spawner.GetComponent<PlayerObjectSpawner>().PlayerSlot = new UI_SelectTeamMenu.PlayerSlot { PlayerTeam = UI_SelectTeamMenu.PlayerTeam.TeamRed };
            }
        }

        // The 36 by 2 floor centred at y = -10 spans x from -18 to 18, and its top is at y = -9.
        // Each 2 by 22 wall at x = ±18 covers y from -11 to 11, so the walls overlap the floor
        // ends.
        Make.Box("Floor", at, new Vector3(0f, -10f), new Vector2(36f, 2f), "Floor").tag = "Ground";
        Make.Box("WallLeft", at, new Vector3(-18f, 0f), new Vector2(2f, 22f), "Floor").tag = "Wall";
        Make.Box("WallRight", at, new Vector3(18f, 0f), new Vector2(2f, 22f), "Floor").tag = "Wall";
        // Goals are trigger boxes 2 wide and 16 tall centred at y = -1, so each spans y from -9,
        // the floor top, up to 7. The left goal is assigned TeamBlue and the right goal TeamRed.
        Make.Box("GoalLeft", at, new Vector3(-15.5f, -1f), new Vector2(2f, 16f), "Default", true).AddComponent<Goal>().Team = UI_SelectTeamMenu.PlayerTeam.TeamBlue;
        Make.Box("GoalRight", at, new Vector3(15.5f, -1f), new Vector2(2f, 16f), "Default", true).AddComponent<Goal>().Team = UI_SelectTeamMenu.PlayerTeam.TeamRed;
        // These four triggers form an outer frame 44 wide and 32 tall outside the walls.
        Make.Box("LevelLimitBottom", at, new Vector3(0f, -14f), new Vector2(44f, 2f), "LevelLimits", true);
        Make.Box("LevelLimitTop", at, new Vector3(0f, 16f), new Vector2(44f, 2f), "LevelLimits", true);
        Make.Box("LevelLimitLeft", at, new Vector3(-22f, 0f), new Vector2(2f, 32f), "LevelLimits", true);
        Make.Box("LevelLimitRight", at, new Vector3(22f, 0f), new Vector2(2f, 32f), "LevelLimits", true);
        if (targets)
        {
            foreach (var position in new[] { new Vector3(-10f, 0f), new Vector3(10f, 0f), new Vector3(0f, -4f) })
            {
                var target = Make.Box("Target", at, position, Vector2.one, "Default", true).AddComponent<Target>();
                target.SpriteRenderer = target.gameObject.AddComponent<SpriteRenderer>();
                target.TargetExplosion = Make.Object("Explosion", target.transform).AddComponent<ParticleSystem>();
            }
        }
        root.SetActive(true);
    }

    /// <summary>
    /// Every ball gets tag and layer "Baseball", whatever its name, plus a sprite, a 0.3 s bounce
    /// clip, an animator, a trail and ground-hit particles. The switch adds one extra behaviour for
    /// four of the names; Soccer gets none.
    /// </summary>
    private static GameObject Ball(string name)
    {
        var ball = Host.CreatePrefab(name);
        ball.tag = "Baseball";
        ball.layer = LayerMask.NameToLayer("Baseball");
        foreach (var part in new[] { "Collider", "Trigger" })
        {
            var collider = Make.Object(part, ball.transform);
            collider.tag = ball.tag;
            collider.layer = ball.layer;
            // The "Collider" child is solid and the "Trigger" child is a trigger, so each ball has
            // both a physical shape and an overlap volume.
            collider.AddComponent<CircleCollider2D>().isTrigger = part == "Trigger";
        }
        var sprite = Make.Object("Sprite", ball.transform);
        var trail = Make.Object("Trail", ball.transform);
        var particles = Make.Object("GroundHit", ball.transform);
        var body = ball.AddComponent<Rigidbody2D>();
        sprite.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        var baseball = ball.AddComponent<Baseball>();
        baseball.AudioSource = ball.AddComponent<AudioSource>();
        baseball.AudioSource.clip = Make.Clip(name + "Bounce", 0.3f);
        baseball.MasterHandAnimator = Make.Animated(ball, "DropBall", "EnableBallAnimationEvent");
        baseball.Trail = trail.AddComponent<TrailRenderer>();
        baseball.GroundHitParticle = particles.AddComponent<ParticleSystem>();
        switch (name)
        {
            case "Basketball":
                ball.AddComponent<FaceVelocity>();
                break;
            case "Baseball":
                // Baseball and Tennis put their component on the sprite child and hand it the
                // root's Rigidbody2D. Basketball and Volleyball put theirs on the root.
                sprite.AddComponent<LookAlongVelocity>().rigidbody = body;
                break;
            case "Tennis":
                sprite.AddComponent<ScaleByVelocity>().rigidbody = body;
                break;
            case "Volleyball":
                var boomerang = ball.AddComponent<BoomerangForce>();
                boomerang.Body = body;
                boomerang.BoomerangForceAmount = 30f;
                break;
        }
        return ball;
    }

    private static UI_HUD Hud(string name, Transform parent)
    {
        var hud = Make.Add<UI_HUD>(name, parent);
        hud.PlayerColorRed = Color.red;
        hud.PlayerColorBlue = Color.blue;
        hud.TimerText = Make.Add<Text>("TimerText", hud.transform);
        hud.TimerTextAnimator = hud.TimerText.gameObject.AddComponent<Animator>();
        hud.PlayerScoresRed = Scores("RedScores", hud.transform);
        hud.PlayerScoresBlue = Scores("BlueScores", hud.transform);
        var status = hud.RoundStatusWidget = Make.Add<RoundStatusWidget>("RoundStatus", hud.transform);
        status.Text = Make.Add<Text>("StatusText", status.transform);
        status.AdditionalText = Make.Add<Text>("StatusDetailText", status.transform);
        status.AudioSource = status.gameObject.AddComponent<AudioSource>();
        // The clips are created in the order Go, One, Two, Three, so index 0 holds Go.
        status.MaleVoiceAudioClips = new[] { "Go", "One", "Two", "Three" }.Select(n => Make.Clip(n, 0.6f)).ToArray();
        status.Animator = Make.Animated(status.gameObject, "Count", "PlayCurrentSound");
        return hud;
    }

    private static PlayerScores Scores(string name, Transform parent)
    {
        var scores = Make.Add<PlayerScores>(name, parent);
        scores.EmptySprite = Sprite.Create("ScoreEmpty");
        scores.ScoredSprite = Sprite.Create("ScoreFull");
        // Ten images per row, named Score0 to Score9 in child order.
        scores.ScoreImages = Enumerable.Range(0, 10).Select(i => Make.Add<Image>("Score" + i, scores.transform)).ToArray();
        return scores;
    }

    /// <summary>
    /// The menu is created inactive, and its only item parent is its own transform, so items are
    /// added directly under it.
    /// </summary>
    private static T Menu<T>(string name, Transform parent) where T : UI_MenuParent
    {
        var menu = Make.Object(name, parent);
        menu.SetActive(false);
        var parentMenu = menu.AddComponent<T>();
        parentMenu.MenuItemParents = new[] { menu.transform };
        return parentMenu;
    }
}
