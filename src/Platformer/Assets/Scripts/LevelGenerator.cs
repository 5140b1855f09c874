using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using PartaGames.Injection;
using PartaGames.Utils;

/// <summary>
/// Builds a width x height grid of rooms along a path from the top row to the bottom row. It then
/// copies every room's tiles into one grid and places webs from it.
/// </summary>
public class LevelGenerator : MonoBehaviour
{

    #region DEBUG_PARAM
    public int width = 4;
    public int height = 4;
    public GameObject cursorPrefab;
    public GameObject boundaryPrefab;
    public Vector2 size = new Vector2(10, 8);
    public bool debug = false;
    #endregion
    /// <summary>
    /// Keyed by the RoomType int value and loaded from "Rooms/&lt;value&gt;/".
    /// </summary>
    private IDictionary<int, GameObject[]> rooms;
    /// <summary>
    /// Shared fallback for out-of-range or empty cells. GetTile resets its type on every call, so
    /// callers must not hold on to it.
    /// </summary>
    private static Tile defaultValue = new Tile();
    public enum RoomType
    {
        UNDEFINED = -1,
        NORMAL = 1,
        DROP = 2,
        OPEN_ABOVE = 3,
        OPEN_BOTH = 4,
        ENTRANCE = 5,
        ENTRANCE_OPEN = 6,
        EXIT = 7,
        EXIT_OPEN = 8,
        SUBROOM = 9
    }

    public RoomType[,] roomPath;
    public Room[,] levelObjects;

    private List<GameObject> cursors;
    private List<GameObject> boundaries;

    [FindObject]
    private LevelData levelData;

    private void Awake()
    {
        this.Inject();
        rooms = new Dictionary<int, GameObject[]>();
        //Room size index refers to which array to load, 0 is seperate as it is unreachable
        for (int i = 0; i < (int)RoomType.SUBROOM; i++)
        {
            // Loads folders 0 to 8. SUBROOM (9) is never loaded, so roomPath must never hold it.
            rooms[i] = Resources.LoadAll<GameObject>("Rooms/" + i + "/");
        }
        cursors = new List<GameObject>();
        boundaries = new List<GameObject>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            GenerateLevel();
        }
    }

    public void GenerateLevel()
    {
        //The control system is borked so this is the new way.
        foreach (CharacterController2D player in FindObjectsOfType<CharacterController2D>())
        {
            GameObject.Destroy(player.gameObject);
        }
        foreach (GameObject cursorObject in cursors)
        {
            GameObject.Destroy(cursorObject);
        }
        cursors.Clear();

        //Clear the level so it looks new.
        if (levelObjects == null)
        {
            // Sized on the first call only. Later calls reuse it with the same width and height.
            levelObjects = new Room[width, height];
        }
        else
        {
            //Clear existing level objects.
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if (levelObjects[i, j] != null)
                        Destroy(levelObjects[i, j].gameObject);
                }
            }
        }

        //Instantiate the level room path array.
        roomPath = new RoomType[width, height];

        //Algorithm variables
        Vector2 cursor = new Vector2(Random.Range(0, width), height - 1);
        // Zero at the start, so the first move can go left, right or down.
        Vector2 directionVec = Vector2.zero;
        int attempts = 0;
        bool pathFinished = false;

        //Generate the room path in the level guaranteed to be connected from top to bottom
        while (!pathFinished)
        {
            RoomType roomObject = RoomType.NORMAL;
            // Add the entrance
            if (attempts == 0) roomObject = RoomType.ENTRANCE;

            //The room beneath is a drop so we need to adjust to have pathing.
            else if (directionVec.y < 0) roomObject = RoomType.OPEN_ABOVE;

            //For debugging purposes create cursors showing the path
            if (debug)
                cursors.Add(Instantiate(cursorPrefab, (Vector3.Scale(cursor, size) + cursorPrefab.transform.position), Quaternion.identity));

            //Choose a direction to move in.
            int choice = Random.Range(0, 5);

            // Sideways moves only start after a drop. Fresh picks go left 2/5, right 2/5 and down
            // 1/5. While moving sideways, choices 0-3 keep the direction, so the path never
            // doubles back onto its own row.
            if (choice < 2 && Mathf.Abs(directionVec.x) <= 0)
            {
                directionVec.x = -1;
                directionVec.y = 0;
            }
            else if (choice < 4 && Mathf.Abs(directionVec.x) <= 0)
            {
                directionVec.x = 1;
                directionVec.y = 0;
            }
            else if (choice >= 4)
            {
                directionVec.x = 0;
                directionVec.y = -1;
            }

            //If the direction making us go outside of the level, redo the direction.
            Vector2 testPos = cursor + directionVec;
            // Hitting a side wall turns the move into a drop, so the path always ends up going
            // down.
            if (testPos.x < 0)
            {
                directionVec.x = 0;
                directionVec.y = -1;
            }
            else if(testPos.x > width - 1)
            {
                directionVec.x = 0;
                directionVec.y = -1;
            }

            //If the room beneath is a drop we need to make this room open below.
            if (directionVec.y < 0)
            {
                if (roomObject != RoomType.ENTRANCE)
                {
                    // Relies on the enum values being adjacent: NORMAL becomes DROP and OPEN_ABOVE
                    // becomes OPEN_BOTH.
                    roomObject += 1;
                    if (roomObject > RoomType.OPEN_BOTH)
                        roomObject = RoomType.OPEN_BOTH;
                }
                else
                    roomObject = RoomType.ENTRANCE_OPEN;
            }


            //Fill in room prefab type and add new offset to cursor.
            roomPath[(int)cursor.x, (int)cursor.y] = roomObject;
            cursor += directionVec;

            //The cursor went below 0 to we finished where cursor was last and create exit prefab.
            if (cursor.y < 0)
            {
                pathFinished = true;
                // Step back onto the last room, which becomes the exit.
                cursor -= directionVec;
                //A check if it was a drop level so we can use open doorway exit or normal exit.
                RoomType belowRoom = roomPath[(int)cursor.x, (int)cursor.y + 1];
                if (belowRoom == RoomType.DROP || belowRoom == RoomType.OPEN_BOTH)
                {
                    roomObject = RoomType.EXIT_OPEN;
                    roomPath[(int)cursor.x, (int)cursor.y] = roomObject;
                }
                else
                {
                    roomObject = RoomType.EXIT;
                    roomPath[(int)cursor.x, (int)cursor.y] = roomObject;
                }
            }

            //Fail safe for the algorithm to never loop longer than x ( Unable to finish level gen ).
            attempts++;
            // After 100 steps the path is left as it is and may have no exit.
            if (attempts > 100)
            {
                Debug.LogError("Unable to finish level gen!");
                pathFinished = true;
            }
        }

        // Rooms are 10 x 8 tiles, which matches Room's defaults and size. For example, 4 x 4 rooms
        // give a 40 x 32 tile grid.
        int width_tiles = width * 10;
        int height_tiles = height * 8;

        Tile[,] levelTiles = new Tile[width_tiles, height_tiles];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                //Instantiate the rooms based on their prefab type.
                var room = roomPath[i, j];
                // Cells the path never reached still hold 0, the enum default, so they draw from
                // folder 0.
                var gameObject = Instantiate(rooms[(int)room].GetRandom(), Vector3.Scale(new Vector2(i, j), size), Quaternion.identity, transform);
                levelObjects[i, j] = gameObject.GetComponent<Room>();
                // Must run before GetTileData, since the room fills its tile array here.
                levelObjects[i, j].GenerateRoom(room);

                int rx = i * 10;
                int ry = j * 8;

                for (int x = 0; x < 10; x++)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        // Cells the room left empty stay null, and GetTile maps them to the
                        // default.
                        levelTiles[x + rx, y + ry] = levelObjects[i, j].GetTileData()[x, y];
                    }
                }
            }
        }

        for (int x = 0; x < width_tiles; x++)
        {
            for (int y = 0; y < height_tiles; y++)
            {
                var currTile = GetTile(levelTiles, x, y);
                if (currTile != null)
                {
                    // Out-of-range cells read as UNDEFINED, so bricks in the top row also get
                    // variation 1.
                    if (currTile.type == TileType.BRICK && GetTile(levelTiles, x, y + 1).type != TileType.BRICK)
                    {
                        currTile.SetVariation(1);
                    }

                    // y - 1 is the cell below. A web needs a solid floor, a solid cell one or two
                    // above, and a solid cell diagonally above.
                    if (currTile.type == TileType.BACKGROUND && currTile.type != TileType.UNDEFINED && GetTile(levelTiles, x, y - 1).IsSolid())
                    {
                        if (GetTile(levelTiles, x, y + 1).IsSolid() || GetTile(levelTiles, x, y + 2).IsSolid())
                        {
                            if (GetTile(levelTiles, x + 1, y + 1).IsSolid() || GetTile(levelTiles, x - 1, y + 1).IsSolid())
                            {
                                levelData.SpawnWeb(currTile.transform, 0, 0);
                            }
                        }
                    }

                    if (currTile.type == TileType.BACKGROUND && currTile.type != TileType.UNDEFINED && GetTile(levelTiles, x, y - 1).IsSolid())
                    {
                        // A background cell between solid left and right neighbours gets a web,
                        // unless it already holds one from the rule above.
                        if (GetTile(levelTiles, x - 1, y).IsSolid() && GetTile(levelTiles, x + 1, y).IsSolid() && currTile.GetComponentInChildren<SpiderWeb>() == null)
                        {
                            levelData.SpawnWeb(currTile.transform, 0, 0);
                        }
                    }
                }

            }
        }
        //Instantiate the level border.
        if (boundaries.Count == 0)
        {
            // Borders are built once. The top and bottom rows run from -1 to width to cover the
            // corners. For example, width 4 gives 6 pieces per row.
            for (int i = -1; i < width + 1; i++)
            {
                GameObject boundary = Instantiate(boundaryPrefab, Vector3.Scale(new Vector2(i, -1), size), Quaternion.identity, transform);
                boundaries.Add(boundary);
            }

            for (int i = -1; i < width + 1; i++)
            {
                GameObject boundary = Instantiate(boundaryPrefab, Vector3.Scale(new Vector2(i, height), size), Quaternion.identity, transform);
                boundaries.Add(boundary);
            }

            // Side columns span only 0 to height - 1, because the corners already exist.
            for (int i = 0; i < height; i++)
            {
                GameObject boundary = Instantiate(boundaryPrefab, Vector3.Scale(new Vector2(-1, i), size), Quaternion.identity, transform);
                boundaries.Add(boundary);
            }

            for (int i = 0; i < height; i++)
            {
                GameObject boundary = Instantiate(boundaryPrefab, Vector3.Scale(new Vector2(width, i), size), Quaternion.identity, transform);
                boundaries.Add(boundary);
            }
        }
    }

    /// <summary>
    /// Never returns null, so neighbour checks at the grid edge need no bounds test.
    /// </summary>
    private Tile GetTile(Tile[,] levelTiles, int x, int y)
    {
        defaultValue.type = TileType.UNDEFINED;
        // Must match the 10 x 8 room size used in GenerateLevel.
        int array_width = width * 10;
        int array_height = height * 8;

        if (x < array_width && y < array_height && x >= 0 && y >= 0)
        {
            var tile = levelTiles[x, y];
            if (tile != null)
            {
                return tile;
            }
            else
                return defaultValue;
        }
        else
            return defaultValue;

    }
}
