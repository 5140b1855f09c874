using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CaveTests : EngineTest
{
    private LevelData data;

    private static void Run(float seconds)
    {
        Host.Run(seconds, Boot.Frame);
    }

    private static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    private static LevelGenerator PressR()
    {
        Find<LevelData>().floorEnemyChance = 0f;
        Find<LevelData>().ceilingEnemyChance = 0f;
        Input.SetKey(KeyCode.R, true);
        Run(Boot.Frame);
        Input.SetKey(KeyCode.R, false);
        Run(0.1f);
        return Find<LevelGenerator>();
    }

    private static GameObject Spawn(GameObject prefab, float x, float y)
    {
        return Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);
    }

    private PlayerLogic PlayerOnFloor()
    {
        Load("Cave");
        data = Find<LevelData>();
        for (var x = -12; x <= 12; x++)
        {
            Spawn(data.GetTilePrefab('1'), x, -1f);
        }
        Spawn(data.GetTilePrefab('3'), 0f, 0f).GetComponent<PlayerStartPosition>().SetGoal(false);
        Run(0.3f);
        return Find<PlayerLogic>();
    }

    private static GameObject FromRoom<T>(int type) where T : Component
    {
        var room = Resources.LoadAll<GameObject>("Rooms/" + type).First(r => r.GetComponentInChildren<T>(true) != null);
        return room.GetComponentInChildren<T>(true).gameObject;
    }

    [Fact]
    public void RGeneratesALevelFromTopToBottomWithThePlayerAtTheEntranceAndTheExitDoorReloadsTheCave()
    {
        Load("Cave");
        Assert.Null(Find<PlayerLogic>());
        var generator = PressR();
        var path = new List<(int x, int y)>();
        for (var i = 0; i < generator.width; i++)
        {
            for (var j = 0; j < generator.height; j++)
            {
                if (generator.roomPath[i, j] != 0)
                {
                    path.Add((i, j));
                }
            }
        }
        var entrance = Assert.Single(path, c => generator.roomPath[c.x, c.y] >= LevelGenerator.RoomType.ENTRANCE && generator.roomPath[c.x, c.y] <= LevelGenerator.RoomType.ENTRANCE_OPEN);
        var exit = Assert.Single(path, c => generator.roomPath[c.x, c.y] >= LevelGenerator.RoomType.EXIT);
        Assert.Equal(generator.height - 1, entrance.y);
        Assert.Equal(0, exit.y);
        var reached = new HashSet<(int x, int y)> { entrance };
        for (var added = true; added;)
        {
            added = false;
            foreach (var c in path.Where(c => !reached.Contains(c) && reached.Any(r => Mathf.Abs(r.x - c.x) + Mathf.Abs(r.y - c.y) == 1)))
            {
                added = reached.Add(c);
            }
        }
        Assert.Equal(path.Count, reached.Count);

        var start = generator.levelObjects[entrance.x, entrance.y].GetComponentInChildren<PlayerStartPosition>();
        var player = Assert.Single(Object.FindObjectsOfType<PlayerLogic>());
        Assert.True(Vector3.Distance(start.transform.position, player.transform.position) < 0.5f);
        var door = Assert.Single(Object.FindObjectsOfType<InvisibleDoor>());
        Assert.Same(generator.levelObjects[exit.x, exit.y], door.GetComponentInParent<Room>());

        player.transform.position = door.transform.parent.position;
        ReInput.players.GetPlayer(0).SetAction(1, 1f);
        Run(0.5f);
        Assert.Equal("Cave", SceneManager.GetActiveScene().name);
        Assert.Null(Find<PlayerLogic>());
        Assert.NotSame(generator, Find<LevelGenerator>());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheBombButtonGivesABombThatBreaksBricksAndHurtsWhatIsNear()
    {
        Load("Cave");
        PressR();
        data = Find<LevelData>();
        var player = Find<PlayerLogic>();
        var room = Object.FindObjectsOfType<PlayerStartPosition>().Single(s => s.GetComponentInChildren<InvisibleDoor>() == null).GetComponentInParent<Room>();
        Tile brick = room.GetTileData()[2, 0], far = room.GetTileData()[9, 0];
        var at = player.transform.position;
        var block = Spawn(data.GetTilePrefab('2'), at.x + 1f, at.y + 1f);
        var snake = Spawn(data.floorEnemyPrefab, at.x - 2.2f, at.y);
        snake.GetComponent<Snake>().runSpeed = 0f;
        var button = GameObject.Find("BombButton").GetComponent<Button>();

        button.onClick.Invoke();
        Run(0.1f);
        var bomb = player.carryingItem;
        Assert.NotNull(bomb.GetComponent<Bomb>());
        Assert.Equal(3, player.GetPlayerVariables().Bombs);
        button.onClick.Invoke();
        Assert.Null(player.carryingItem);
        Assert.Null(bomb.transform.parent);

        Run(3.2f);
        Assert.True(bomb == null);
        Assert.True(brick == null);
        Assert.True(snake == null);
        Assert.True(far != null && block != null);
        Assert.NotNull(GameObject.Find("EnemyDeath(Clone)"));
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.True(player.GetPlayerVariables().Health < 1);
        Assert.Equal(PlayerLogic.PlayerState.DEAD, player.state);
    }

    [Fact]
    public void ThePathNeverLeavesTheGridAndDropsThroughOpenRooms()
    {
        Load("Cave");
        var generator = Find<LevelGenerator>();
        generator.width = 1;
        generator.height = 3;
        generator.GenerateLevel();
        Assert.Equal(new[] { LevelGenerator.RoomType.EXIT_OPEN, LevelGenerator.RoomType.OPEN_BOTH, LevelGenerator.RoomType.ENTRANCE_OPEN },
            Enumerable.Range(0, 3).Select(j => generator.roomPath[0, j]));

        Load("Cave");
        generator = Find<LevelGenerator>();
        generator.width = 3;
        generator.height = 2;
        for (var n = 0; n < 10; n++)
        {
            generator.GenerateLevel();
            Run(Boot.Frame);
            for (var j = 0; j < 2; j++)
            {
                Assert.Contains(Enumerable.Range(0, 3), i => generator.roomPath[i, j] != 0);
            }
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TopBricksTakeTheirVariationAndWebsFillCorners()
    {
        Load("Cave");
        var generator = Find<LevelGenerator>();
        Find<LevelData>().webChance = 1f;
        generator.width = 2;
        generator.height = 2;
        generator.GenerateLevel();
        Tile Of(int x, int y) => generator.levelObjects[x / 10, y / 8].GetTileData()[x % 10, y % 8];
        char At(int x, int y) => x < 0 || y < 0 || x >= 20 || y >= 16 ? '_' : Of(x, y).TileType;
        bool Solid(int x, int y) => At(x, y) == '1' || At(x, y) == '2';
        var webs = 0;
        for (var x = 0; x < 20; x++)
        {
            for (var y = 0; y < 16; y++)
            {
                var tile = Of(x, y);
                if (tile.TileType == '1')
                {
                    Assert.Equal(At(x, y + 1) == '1' ? "Brick" : "BrickTop", tile.GetComponent<SpriteRenderer>().sprite.name);
                }
                var corner = tile.TileType == '0' && Solid(x, y - 1)
                    && ((Solid(x, y + 1) || Solid(x, y + 2)) && (Solid(x + 1, y + 1) || Solid(x - 1, y + 1)) || Solid(x - 1, y) && Solid(x + 1, y));
                var web = tile.GetComponentInChildren<SpiderWeb>() != null;
                Assert.Equal(corner, web);
                webs += web ? 1 : 0;
            }
        }
        Assert.True(webs > 0);
    }

    [Fact]
    public void ASubRoomIsMergedIntoItsRoom()
    {
        Load("Cave");
        var prefab = Resources.LoadAll<GameObject>("Rooms/1").First(r => r.GetComponent<Room>().roomTiles.Contains('4'));
        var room = Spawn(prefab, 0f, 0f).GetComponent<Room>();
        room.GenerateRoom(LevelGenerator.RoomType.NORMAL);
        var sub = room.GetComponentsInChildren<Room>().Single(r => r != room);
        Assert.Equal(new Vector3(6f, 3f), sub.transform.position);
        for (var x = 0; x < 3; x++)
        {
            for (var y = 0; y < 3; y++)
            {
                Assert.Same(sub.GetTileData()[x, y], room.GetTileData()[6 + x, 3 + y]);
            }
        }
        Assert.Equal('1', room.GetTileData()[6, 5].TileType);
        Assert.Equal('0', room.GetTileData()[7, 5].TileType);
    }

    [Fact]
    public void ARoomWithWindowsLineEndingsPutsEachFloorEnemyOnItsOwnCell()
    {
        Load("Cave");
        Find<LevelData>().floorEnemyChance = 1f;
        var room = Spawn(Resources.LoadAll<GameObject>("Rooms/1")[0], 0f, 0f).GetComponent<Room>();
        room.roomTiles = room.roomTiles.Replace("\n", "\r\n");
        room.enabled = false;
        room.enabled = true;
        room.GenerateRoom(LevelGenerator.RoomType.NORMAL);
        var cells = Object.FindObjectsOfType<Snake>().Select(s => (x: (int)s.transform.position.x, y: (int)s.transform.position.y)).ToArray();
        Assert.True(cells.Length > 1);
        Assert.Equal(cells.Length, cells.Distinct().Count());
        Assert.All(cells, c => Assert.True(room.GetTileData()[c.x, c.y].TileType == '0' && room.GetTileData()[c.x, c.y - 1].TileType == '1'));
    }

    [Fact]
    public void TreasureIsCountedOnce()
    {
        var player = PlayerOnFloor();
        var at = player.transform.position;
        var treasure = Spawn(data.treasurePrefab, at.x, at.y + 0.6f);
        Run(0.5f);
        Assert.True(treasure == null);
        Assert.Empty(Host.Exceptions);
        Assert.Equal(500, player.GetPlayerVariables().Treasures);
        Assert.NotNull(GameObject.Find("TreasureCollect(Clone)"));
    }

    [Fact]
    public void SpikesKillOnlyPastTheDeadlySpeed()
    {
        var player = PlayerOnFloor();
        var at = player.transform.position;
        var spikes = Object.Instantiate(FromRoom<Spikes>(3));
        spikes.transform.position = new Vector3(at.x + 2f, 0f);
        ReInput.players.GetPlayer(0).SetAction(0, 1f);
        Run(0.6f);
        ReInput.players.GetPlayer(0).SetAction(0, 0f);
        Run(0.3f);
        Assert.True(player.transform.position.x > at.x + 2f);
        Assert.Equal(PlayerLogic.PlayerState.ALIVE, player.state);

        player.transform.position = spikes.transform.position + new Vector3(0f, 8f);
        Run(1.5f);
        Assert.Equal(PlayerLogic.PlayerState.DEAD, player.state);
    }

    [Fact]
    public void AWebSlowsWhoMovesInItAndBreaks()
    {
        var player = PlayerOnFloor();
        var input = ReInput.players.GetPlayer(0);
        float Walk(float direction)
        {
            var from = player.transform.position.x;
            input.SetAction(0, direction);
            Run(0.3f);
            input.SetAction(0, 0f);
            Run(0.3f);
            return Mathf.Abs(player.transform.position.x - from);
        }
        var free = Walk(-1f);
        var web = Spawn(data.webPrefab, player.transform.position.x, player.transform.position.y);
        web.transform.localScale = new Vector3(20f, 3f, 1f);
        Run(0.1f);
        var slowed = Walk(1f);
        Assert.InRange(slowed, free * 0.3f, free * 0.7f);
        for (var n = 0; n < 8 && web != null; n++)
        {
            Walk(n % 2 == 0 ? -1f : 1f);
        }
        Assert.True(web == null);
    }

    [Fact]
    public void AWokenSnakeWalksUntilAWallAndTurns()
    {
        PlayerOnFloor();
        Spawn(data.GetTilePrefab('2'), -5f, 0f);
        var snake = Spawn(data.floorEnemyPrefab, -2f, 1f).transform;
        var path = new List<Vector3>();
        for (var n = 0; n < 30; n++)
        {
            Run(Boot.Frame);
            path.Add(snake.position);
        }
        Assert.InRange(path.Min(p => p.x), -4.15f, -4.05f);
        Assert.True(path.Last().x > -3f);
        Assert.Equal(-0.2f, path.Last().y, 2);
    }

    [Fact]
    public void ASpiderLeapsAtThePlayerBesideItHurtsItAndLandsReadyToLeapAgain()
    {
        var player = PlayerOnFloor();
        var spider = Spawn(data.ceilingEnemyPrefab, -2f, 0f).GetComponent<Spider>();
        Run(0.5f);
        Assert.Equal(3, player.GetPlayerVariables().Health);
        Assert.True(spider.transform.position.y > 2.5f);
        Run(0.6f);
        Assert.InRange(spider.transform.position.x, 5f, 8f);
        Assert.Equal(-0.2f, spider.transform.position.y, 2);
        spider.Jump(true);
        Run(0.1f);
        Assert.True(spider.transform.position.y > 0.5f);
    }

    [Fact]
    public void ATrapFiresOnceWhenSomethingEntersItsLine()
    {
        Load("Cave");
        data = Find<LevelData>();
        var trap = Object.Instantiate(FromRoom<Trap>(1));
        trap.transform.position = new Vector3(100f, 100f);
        var wall = Spawn(data.GetTilePrefab('2'), 98f, 100f);
        var intruder = new GameObject("Intruder") { layer = LayerMask.NameToLayer("Player") };
        intruder.transform.position = new Vector3(96f, 100f);
        intruder.AddComponent<BoxCollider2D>();
        Run(1f);
        Assert.Null(GameObject.Find("Arrow(Clone)"));

        Object.Destroy(wall);
        Run(1f);
        var arrow = GameObject.Find("Arrow(Clone)");
        Assert.True(arrow.GetComponent<Rigidbody2D>().velocity.x < 0f);
        intruder.transform.position = new Vector3(96f, 90f);
        Run(0.5f);
        intruder.transform.position = new Vector3(96f, 100f);
        Run(1f);
        Assert.Single(Object.FindObjectsOfType<PickUpable>(), p => p.name == "Arrow(Clone)");
    }

    [Fact]
    public void ATrapFacingAWallTurnsAndFiresAtWhatEntersItsOpenSide()
    {
        Load("Cave");
        var trap = Object.Instantiate(FromRoom<Trap>(1));
        trap.transform.position = new Vector3(100f, 100f);
        trap.transform.rotation = Quaternion.identity;
        Spawn(Find<LevelData>().GetTilePrefab('2'), 101f, 100f);
        var intruder = new GameObject("Intruder") { layer = LayerMask.NameToLayer("Player") };
        intruder.transform.position = new Vector3(97f, 100f);
        intruder.AddComponent<BoxCollider2D>();
        Run(1f);
        Assert.True(GameObject.Find("Arrow(Clone)").GetComponent<Rigidbody2D>().velocity.x < 0f);
    }
}
