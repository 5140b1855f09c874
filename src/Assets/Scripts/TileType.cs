/// <summary>
/// Tile kinds, each valued as its map character, so (char)TileType.BRICK is '1'.
/// </summary>
public enum TileType
{
    UNDEFINED = '_',
    BACKGROUND = '0',
    BRICK = '1',
    BLOCK = '2',
    START_END = '3'
}
