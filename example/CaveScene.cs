/*
 * Builds a cave level that is generated from room templates. The first build registers room
 * prefabs under "Rooms/0" to "Rooms/8". Every build then makes a modified player and gives
 * LevelData a prefab per tile character plus spawn chances for treasure, rocks, enemies and webs;
 * LevelGenerator gets a cursor and a boundary collider. Entity is the shared helper, and it always
 * adds a sprite renderer and one trigger collider. CaveStatus rebuilds its text every frame from
 * the player, door and nearby objects it finds.
 */
using System.Globalization;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class CaveScene
{
    /// <summary>
    /// Ten-character edge rows. Closed is solid brick, and Hole leaves columns 4 and 5 open as a
    /// passage through the top or bottom of a room.
    /// </summary>
    private const string Closed = "1111111111", Hole = "1111001111";

    /// <summary>
    /// Inner rows of the room variants: six rows of ten separated by spaces, 65 characters per
    /// string. Only the fourth entry holds a '4' sub-room.
    /// </summary>
    private static readonly string[] insides =
    {
        "0000000000 0100000010 0000000000 0000000000 0000000000 0000000000",
        "1000000001 1000000001 1110000111 0000000000 0000000000 0000000000",
        "0000000000 0000000000 0001010000 0002222000 0000000000 0000000000",
        "0000000000 0000004000 0000000000 0000000000 0000000000 0000000000",
    };

    public static void Build()
    {
        var ground = LayerMask.NameToLayer("Ground");
        var death = Prefab("EnemyDeath");
        death.AddComponent<ParticleSystem>();
        // Later calls find "Rooms/0" already populated and skip registration, so rooms are not
        // registered twice.
        if (Resources.LoadAll<GameObject>("Rooms/0").Length == 0)
        {
            RegisterRooms(death, ground);
        }

        var player = PlayerPrefab.Build();
        // DestroyImmediate removes the head-hit collider right away rather than at the end of the
        // frame, so it is already gone from the prefab.
        Object.DestroyImmediate(player.transform.Find("HeadHit").GetComponent<BoxCollider2D>());
        var logic = player.GetComponent<PlayerLogic>();
        logic.bombPrefab = Bomb();
        logic.scale = new Vector3(2.5f, 2.5f, 1f);
        player.transform.localScale = logic.scale;
        var variables = player.GetComponent<PlayerVariables>();
        variables.Health = 4;
        variables.Bombs = 4;

        Make.Add<MatchLogic>("MatchLogic").IsTutorialMatch = true;
        var audio = Make.Add<AudioManager>("AudioManager");
        audio.AudioMixer = AudioMixer.Create("Master/Music", "Master/Sound");
        audio.OutOfBounds = Make.ClipData("OutOfBounds");
        Make.Add<Camera>("Main Camera", null, new Vector3(20f, 16f, -10f)).gameObject.AddComponent<Screenshake>();
        Make.Add<EventSystem>("EventSystem");

        var level = Make.Object("Level");
        var data = level.AddComponent<LevelData>();
        // Tile characters map to prefabs: '0' background, '1' brick, '2' block, '3' the start/end
        // door that holds the player prefab, and '4' a 3 by 3 sub-room laid out as 101/111/000.
        data.tilePrefabs = new[]
        {
            TileEntry('0', TilePrefab("Background", '0', ground)),
            TileEntry('1', TilePrefab("Brick", '1', ground)),
            TileEntry('2', TilePrefab("Block", '2', ground)),
            TileEntry('3', StartEnd(player)),
            TileEntry('4', RoomPrefab("SubRoom", "101 111 000", 3, 3)),
        };
        data.treasurePrefab = Treasure();
        data.treasureChance = 0.1f;
        data.rockPrefab = Item("Rock", "Default");
        data.rockChance = 0.05f;
        data.floorEnemyPrefab = Enemy<Snake>("Snake", death, false).gameObject;
        data.floorEnemyChance = 0.03f;
        data.ceilingEnemyPrefab = Enemy<Spider>("Spider", death, true).gameObject;
        data.ceilingEnemyChance = 0.05f;
        data.webPrefab = Web();
        data.webChance = 0.5f;

        var generator = level.AddComponent<LevelGenerator>();
        generator.cursorPrefab = Prefab("Cursor");
        generator.cursorPrefab.AddComponent<SpriteRenderer>();
        generator.boundaryPrefab = Prefab("Boundary");
        generator.boundaryPrefab.layer = ground;
        generator.boundaryPrefab.tag = "Ground";
        var wall = generator.boundaryPrefab.AddComponent<BoxCollider2D>();
        wall.size = generator.size;
        // generator.size comes from the component just added, and the box covers cells centred on
        // integers 0 to size - 1. For size (4, 2) the offset is (1.5, 0.5), so the box spans x
        // from -0.5 to 3.5 and y from -0.5 to 1.5.
        wall.offset = generator.size * 0.5f - new Vector2(0.5f, 0.5f);

        var canvas = Make.Object("Canvas");
        Make.Add<Button>("BombButton", canvas.transform).gameObject.AddComponent<BombButton>();
        Make.Add<Button>("PickUpButton", canvas.transform).onClick.AddListener(() =>
        {
            // The player is looked up on each click, so a click while no player exists does
            // nothing.
            var carrier = Object.FindObjectOfType<PlayerLogic>();
            if (carrier != null)
            {
                carrier.PickUpAndThrowObjects();
            }
        });
        Make.Add<Text>("Cave", canvas.transform).gameObject.AddComponent<CaveStatus>();
    }

    /// <summary>
    /// The type number encodes the openings: the top edge has a hole for types 3, 4 and 8, and the
    /// bottom edge for types 2, 4 and 6. Only type 1 uses all four insides, so only type 1 can
    /// contain a sub-room.
    /// </summary>
    private static void RegisterRooms(GameObject death, int ground)
    {
        for (var type = 0; type <= 8; type++)
        {
            var top = type == 3 || type == 4 || type == 8 ? Hole : Closed;
            var bottom = type == 2 || type == 4 || type == 6 ? Hole : Closed;
            for (var v = 0; v < (type == 1 ? 4 : 3); v++)
            {
                var rows = insides[v];
                // Types 5 to 8 put a start/end tile on the last inner row. Each row takes 11
                // characters including its separator, so index 57 is row 5, column 2 (types 5 and
                // 6) and index 62 is row 5, column 7 (types 7 and 8).
                if (type >= 5)
                {
                    var x = type <= 6 ? 57 : 62;
                    rows = rows.Remove(x, 1).Insert(x, "3");
                }
                // The top edge, six inner rows and bottom edge make rooms 10 wide and 8 tall.
                var room = RoomPrefab("Room" + type + "_" + v, top + " " + rows + " " + bottom, 10, 8);
                // Spikes go only into variant 0 of types 0 to 3. They are a 2 by 1 trigger at x =
                // 4.5 for type 3 and at x = 7.5 otherwise.
                if (v == 0 && type <= 3)
                {
                    var spikes = Entity("Spikes", room, new Vector3(type == 3 ? 4.5f : 7.5f, 1f), "Default", 0f, new Vector2(2f, 1f));
                    spikes.AddComponent<Spikes>().deadlyVelocity = new Vector2(0f, 12f);
                }
                // Arrow traps appear only in type 1 variant 2 and in type 0 variant 1.
                if (type == 1 && v == 2 || type == 0 && v == 1)
                {
                    Trap(room, ground);
                }
                if (v == 1 && (type == 1 || type == 2 || type == 0))
                {
                    var bat = Enemy<Batsy>("Bat", death, false, room, new Vector3(5f, 6f));
                    bat.flySpeed = 2f;
                    bat.runSpeed = 3f;
                    bat.gravity = 0f;
                }
                Resources.Register("Rooms/" + type, room);
            }
        }
    }

    private static GameObject Prefab(string name)
    {
        return Host.CreatePrefab(name);
    }

    private static GameObject RoomPrefab(string name, string rows, int width, int height)
    {
        var room = Prefab(name);
        var script = room.AddComponent<Room>();
        script.roomTiles = rows.Replace(' ', '\n') + "\n";
        script.width = width;
        script.height = height;
        return room;
    }

    private static LevelData.TilePrefab TileEntry(char tile, GameObject prefab)
    {
        return new LevelData.TilePrefab { tile = tile, prefab = prefab };
    }

    private static GameObject TilePrefab(string name, char type, int ground)
    {
        var prefab = Prefab(name);
        prefab.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        if (type != '0')
        {
            prefab.layer = ground;
            prefab.tag = "Ground";
            prefab.AddComponent<BoxCollider2D>();
        }
        var tile = prefab.AddComponent<Tile>();
        tile.TileType = type;
        tile.type1 = Sprite.Create(name + "Top");
        return prefab;
    }

    private static GameObject StartEnd(GameObject player)
    {
        var prefab = Prefab("StartEnd");
        var door = Entity("Door", prefab, new Vector3(0f, 0.5f), "Default", 0f, new Vector2(1f, 2f));
        door.tag = "Door";
        door.AddComponent<InvisibleDoor>().scene = "Cave";
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<Tile>().TileType = '3';
        prefab.AddComponent<PlayerStartPosition>().playerPrefab = player;
        return prefab;
    }

    /// <summary>
    /// With no parent, the entity becomes a standalone prefab and position is ignored. A positive
    /// radius gives a circle collider; otherwise it gets a box of the given size, which defaults to
    /// zero.
    /// </summary>
    private static GameObject Entity(string name, GameObject parent, Vector3 position, string layer, float radius, Vector2 size = default)
    {
        var go = parent == null ? Prefab(name) : Make.Object(name, parent.transform, position);
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<SpriteRenderer>();
        Collider2D area;
        if (radius > 0f)
        {
            var circle = go.AddComponent<CircleCollider2D>();
            circle.radius = radius;
            area = circle;
        }
        else
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            area = box;
        }
        area.isTrigger = true;
        return go;
    }

    private static GameObject Treasure()
    {
        var effect = Prefab("TreasureCollect");
        effect.AddComponent<ParticleSystem>();
        var treasure = Entity("Treasure", null, Vector3.zero, "Default", 0.3f);
        treasure.AddComponent<Treasure>().treasureCollectEffect = effect;
        return treasure;
    }

    private static GameObject Item(string name, string layer)
    {
        var item = Entity(name, null, Vector3.zero, layer, 0.3f);
        item.AddComponent<Rigidbody2D>();
        item.AddComponent<PickUpable>();
        return item;
    }

    private static GameObject Bomb()
    {
        var bomb = Item("Bomb", "Default");
        bomb.AddComponent<Animator>();
        var script = bomb.AddComponent<Bomb>();
        script.explosionPrefab = Prefab("Explosion");
        script.explosionPrefab.AddComponent<ParticleSystem>();
        return bomb;
    }

    private static GameObject Web()
    {
        var web = Entity("Web", null, Vector3.zero, "Default", 0f, Vector2.one);
        web.AddComponent<SpiderWeb>();
        return web;
    }

    private static void Trap(GameObject room, int ground)
    {
        var go = Make.Object("Trap", room.transform, new Vector3(8f, 1f));
        go.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        var shoot = Make.Object("ShootPosition", go.transform);
        go.AddComponent<SpriteRenderer>();
        var ray = go.AddComponent<RaycastTarget>();
        ray.length = 7f;
        var trap = go.AddComponent<Trap>();
        // With Boot's layer table, ground is layer 15 and Player is layer 8, so the obstacle mask
        // is 32768 | 256 = 33024. Only the Player layer triggers the trap.
        trap.obstacleMask = (1 << ground) | LayerMask.GetMask("Player");
        trap.triggerMask = LayerMask.GetMask("Player");
        trap.projectileDelaySeconds = 0.3f;
        trap.projectileForce = 10f;
        trap.projectileShootPosition = shoot.transform;
        trap.raycast = ray;
        trap.projectilePrefab = Item("Arrow", "EnemyDamageArea");
    }

    /// <summary>
    /// The enemy is a standalone prefab, or a child of a room when one is given. Only attackers,
    /// such as the spider, get the 2-unit attack radius. Every enemy gets a 4.5 awake radius, a 1
    /// by 1 damage area, a solid 0.8 by 0.2 head box 0.4 above a 0.8 by 0.6 body box, and the death
    /// prefab.
    /// </summary>
    private static T Enemy<T>(string name, GameObject death, bool attacks, GameObject room = null, Vector3 position = default) where T : Enemy
    {
        var go = room == null ? Prefab(name) : Make.Object(name, room.transform, position);
        Entity("AwakeRadius", go, Vector3.zero, "EnemyAwakeRadius", 4.5f);
        if (attacks)
        {
            Entity("AttackRadius", go, Vector3.zero, "EnemyAttackRadius", 2f);
        }
        Entity("DamageArea", go, Vector3.zero, "EnemyDamageArea", 0f, Vector2.one);
        Make.Add<BoxCollider2D>("Head", go.transform, new Vector3(0f, 0.4f)).size = new Vector2(0.8f, 0.2f);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.6f);
        go.AddComponent<CharacterController2D>();
        var enemy = go.AddComponent<T>();
        enemy.deathPrefab = death;
        return enemy;
    }
}

public class CaveStatus : MonoBehaviour
{
    private PlayerLogic player;
    private InvisibleDoor door;

    private void Update()
    {
        // Each reference is found again only while it compares equal to null, which also covers
        // destroyed objects.
        player = player != null ? player : FindObjectOfType<PlayerLogic>();
        door = door != null ? door : FindObjectOfType<InvisibleDoor>();
        var text = "no player (R generates a level)";
        if (player != null)
        {
            var v = player.GetPlayerVariables();
            text = "player " + Where(player.transform) + " " + player.state + " health " + v.Health + " bombs " + v.Bombs
                + " treasure " + v.Treasures + (player.carryingItem ? " carrying " + player.carryingItem.name : "");
            var around = Physics2D.OverlapCircleAll(player.transform.position, 4f).Select(c => c.gameObject).Distinct().ToArray();
            text += " bricks " + around.Count(g => g.GetComponent<Tile>() && g.GetComponent<Tile>().TileType == '1') + " near";
            foreach (var near in around)
            {
                // Only objects with a behaviour other than Tile are listed, and anything inside
                // the player's own hierarchy is left out.
                if (near.GetComponents<MonoBehaviour>().Any(b => !(b is Tile)) && near.GetComponentInParent<PlayerLogic>() == null)
                {
                    text += " " + near.name.Replace("(Clone)", "") + Where(near.transform);
                }
            }
        }
        GetComponent<Text>().text = text + (door != null ? " exit " + Where(door.transform) : "");
    }

    /// <summary>
    /// One decimal in the invariant culture, so the decimal mark is always a dot and never clashes
    /// with the comma between coordinates. For example, (2.04, -1) becomes "(2.0, -1.0)".
    /// </summary>
    private static string Where(Transform t)
    {
        return "(" + t.position.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + t.position.y.ToString("0.0", CultureInfo.InvariantCulture) + ")";
    }
}
