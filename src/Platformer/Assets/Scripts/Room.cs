/*
 * Holds a room as a text grid of tile characters, one line per row with the top row first, and
 * builds it at runtime. In play mode Awake injects levelData and allocates tileObjects, so
 * GenerateRoom must run after it. GenerateRoom turns each character into a tile prefab, merges the
 * tiles of any nested room into this grid, then spawns treasure, rocks and enemies on floor cells.
 * GetTileData then returns the filled Tile grid.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using PartaGames.Injection;
using LevelGenRoomType = LevelGenerator.RoomType;

[ExecuteInEditMode]
public class Room : MonoBehaviour
{
    [TextArea(8, 10)]
    public string roomTiles;

    [FindObject]
    private LevelData levelData;

    private Tile[,] tileObjects;

    [HideInInspector]
    [Tooltip("Gets filled automatically by level generation, read only")]
    public LevelGenRoomType roomType = LevelGenRoomType.UNDEFINED;

    /// <summary>
    /// One-shot flat input: OnValidate splits it into rows of width characters, writes them to
    /// roomTiles and clears it.
    /// </summary>
    public string rawData;

    /// <summary>
    /// LevelGenerator copies a fixed 10×8 block from each room it places, so those rooms need these
    /// sizes.
    /// </summary>
    public int width = 10;
    public int height = 8;

    public Tile[,] GetTileData()
    {
        return tileObjects;
    }

    /// <summary>
    /// A horizontal run of floor cells; endX is the first cell past the run, or width - 1 when the
    /// run reaches the end of the row.
    /// </summary>
    private struct CoordRange
    {
        public int startX;
        public int startY;

        public int endX;
        public int endY;

        public CoordRange(int sx, int sy, int ex, int ey)
        {
            startX = sx;
            startY = sy;
            endX = ex;
            endY = ey;
        }

        public void Reset()
        {
            startX = -1;
            startY = -1;
            endX = -1;
            endY = -1;
        }

        public int GetWidth()
        {
            return endX - startX;
        }
    }

    private void OnValidate()
    {
        if (Application.isPlaying)
            return;

        // Needs at least width*height characters, and any beyond that are ignored. Example: width
        // 10 and height 8 need 80, giving 8 lines of 10.
        if (rawData != null && rawData.Length > 0 && rawData.Length >= width * height)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < height; i++)
            {
                int offset = i * width;
                sb.Append(rawData.Substring(offset, width) + "\n");
            }

            rawData = "";
            roomTiles = sb.ToString();
        }

    }

    private void OnEnable()
    {
        // An empty grid is replaced by height rows of width '0' characters.
        if (!IsValid())
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                    sb.Append('0');
                sb.Append('\n');
            }
            roomTiles = sb.ToString();
        }

        // Carriage returns are stripped because GetTile assumes each row is exactly width
        // characters plus one '\n'.
        if(roomTiles.IndexOf('\r') > 0)
        {
            Debug.LogError("Invalid line endings found");
            while(roomTiles.IndexOf('\r') > 0)
            {
                roomTiles = roomTiles.Remove(roomTiles.IndexOf('\r'), 1);
            }
        }
    }

    private void Awake()
    {
        if (Application.isPlaying)
        {
            this.Inject();
            tileObjects = new Tile[width, height];
        }
    }

    private void Start()
    {
    }

    public void GenerateRoom(LevelGenRoomType type)
    {
        // The parent calls GenerateRoom on a nested room with the parent's own type and then
        // merges the result through MergeTiles.
        if (type == LevelGenRoomType.SUBROOM)
        {
            // this is initialized by room structure.
            return;
        }

        roomType = type;
        // Captured once, so cells that a merged subroom later overwrites in roomTiles are still
        // read here with their original character.
        var tiles = roomTiles;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                char tileType = GetTile(tiles, i, j);
                GameObject obj = levelData.GetTilePrefab(tileType);
                // A character with no prefab is rewritten to '0' in roomTiles and looked up again.
                if (obj == null)
                {
                    SetTile(i, j, '0');
                    tileType = GetTile(i, j);
                    obj = levelData.GetTilePrefab(tileType);
                }
                if (obj != null)
                {
                    var gameObject = Instantiate(obj, transform.position + new Vector3(i, j), Quaternion.identity, transform);
                    var room = gameObject.GetComponent<Room>();
                    // A prefab with its own Room is a nested room: it is moved down two cells,
                    // generated with this room's type, and merged with its bottom-left cell at (i,
                    // j - 2).
                    if (room != null)
                    {
                        // a subroom
                        room.transform.Translate(new Vector3(0, -2, 0));
                        room.GenerateRoom(type);
                        MergeTiles(i, j - 2, this, room);
                        continue;
                    }
                    else
                    {
                        Tile tile = gameObject.GetComponent<Tile>();
                        tile.GetComponent<Tile>().TileType = tileType;
                        tile.GetComponent<Tile>().RoomType = roomType;

                        if (tile.type == TileType.START_END)
                        {
                            // Only START_END tiles in EXIT or EXIT_OPEN rooms become goals.
                            tile.GetComponent<PlayerStartPosition>().SetGoal(roomType == LevelGenRoomType.EXIT || roomType == LevelGenRoomType.EXIT_OPEN);
                        }

                        if (tile != null)
                        {
                            // Keeps a Tile already placed by a merged subroom from being replaced
                            // by this cell's own tile.
                            if (tileObjects[i, j] == null)
                            {
                                tileObjects[i, j] = tile;
                            }
                        }
                        else
                        {
                            Debug.LogError("Tile without Tile script found " + obj.name);
                        }
                    }
                }
                else { Debug.LogError("Unable to find tile prefab " + tileType); }
            }
        }

        var possibleRanges = new List<CoordRange>();

        var range = new CoordRange(-1, -1, -1, -1);
        var areaActive = false;
        // GetTile(x, y - 1) is the cell below, since y = 0 is the bottom row; a run is a stretch
        // of consecutive '0' cells sitting on '1'. Example: such cells at x = 2..4 give startX 2,
        // endX 5, width 3.
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                var currentChar = GetTile(x, y);
                var aboveChar = GetTile(x, y - 1);

                if (currentChar == '0' && aboveChar == '1')
                {
                    if (!areaActive)
                    {
                        areaActive = true;
                        range.startX = x;
                        range.startY = y;
                    }
                }
                else
                {
                    if (areaActive)
                    {
                        range.endX = x;
                        range.endY = y;
                        possibleRanges.Add(range);
                        range = new CoordRange(-1, -1, -1, -1);
                        areaActive = false;
                    }
                }
            }

            if (areaActive)
            {
                range.endX = width - 1;
                range.endY = y;
                possibleRanges.Add(range);
                range = new CoordRange(-1, -1, -1, -1);
                areaActive = false;
            }
        }

        possibleRanges.Sort((CoordRange x, CoordRange y) =>
        {
            return (y.GetWidth().CompareTo(x.GetWidth()));
        });

        // Entrance rooms get no spawns. In other rooms each floor cell tries a treasure, a rock
        // and a floor enemy, and each is placed only when levelData returns a prefab.
        if (roomType != LevelGenRoomType.ENTRANCE && roomType != LevelGenRoomType.UNDEFINED)
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (GetTile(x, y) == '0' && GetTile(x, y - 1) == '1')
                    {
                        var treasureObj = levelData.GetTreasurePrefab();
                        if (treasureObj != null)
                        {
                            Instantiate(treasureObj, transform.position + new Vector3(x, y, 0), Quaternion.identity, transform);
                        }

                        var rockObj = levelData.GetRockPrefab();
                        if (rockObj != null)
                        {
                            Instantiate(rockObj, transform.position + new Vector3(x, y, 0), Quaternion.identity, transform);
                        }

                        var enemyObj = levelData.GetFloorEnemy();
                        if (enemyObj != null)
                        {
                            Instantiate(enemyObj, transform.position + new Vector3(x, y, 0), Quaternion.identity, transform);
                        }
                    }

                    // Ceiling spawns use the second row from the top: a '0' cell with '0' below
                    // and '1' above.
                    if (y == height - 2 && ( GetTile(x, y) == '0' && GetTile(x, y - 1) == '0' && GetTile(x, y + 1) == '1'))
                    {
                        var ceilingEnemyObj = levelData.GetCeilingEnemyPrefab();
                        if (ceilingEnemyObj != null)
                        {
                            var objSpawn =
                            Instantiate(ceilingEnemyObj, new Vector3(x, y, 0), Quaternion.identity);
                            // With worldPositionStays false, (x, y) becomes a local position, so
                            // the enemy lands at the same room offset as the other spawns.
                            objSpawn.transform.SetParent(transform, false);
                        }
                    }
                }
            }
        }

    }

    public static void MergeTiles(int sx, int sy, Room room1, Room room2)
    {
        // Copies room2's grid into room1 cell by cell from (sx, sy), both Tile references and
        // characters; the rectangle must fit inside room1 or the array writes throw.
        for (int x = 0; x < room2.width; x++)
        {
            for (int y = 0; y < room2.height; y++)
            {
                room1.tileObjects[sx + x, sy + y] = room2.tileObjects[x, y];
                room1.SetTile(sx + x, sy + y, room2.GetTile(x, y));
            }
        }
    }

    private char GetTile(string tiles, int x, int y)
    {
        if (x < width && y < height && x >= 0 && y >= 0)
        {
            // Rows are width + 1 long to skip '\n', and y is flipped so y = 0 reads the last line.
            // Example: width 10, height 8, (x 0, y 0) reads index 77. Any point outside the grid
            // returns '_'.
            return tiles[(height - (y + 1)) * (width + 1) + x];
        }
        else
            return '_';
    }

    private char GetTile(int x, int y)
    {
        return GetTile(roomTiles, x, y);
    }

    private void SetTile(int x, int y, char c)
    {
        // Strings are immutable, so each write rebuilds roomTiles through a char array, using the
        // same index formula as GetTile.
        var arr = roomTiles.ToCharArray();
        arr[(height - (y + 1)) * (width + 1) + x] = c;
        roomTiles = new string(arr);
    }

    private bool IsValid()
    {
        return roomTiles.Length > 0;
    }
}
