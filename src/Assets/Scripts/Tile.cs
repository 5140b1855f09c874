/*
 * Level tile that stores its type, exposes it as a char by casting through the TileType enum,
 * treats brick and block as solid, and can swap its child sprite to a variation.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
    [Tooltip("Reference to an alternative tile that will be spawned if tile chance is triggered")]
    public AlternativeTile[] alternativeTiles;
    SpriteRenderer sr;

    public TileType type;
    public Sprite type1;

    public char TileType
    {
        get => (char)type;
        set => type = (TileType)value;
    }

    public LevelGenerator.RoomType RoomType { get; set; }

    public bool IsSolid()
    {
        return type == global::TileType.BRICK || type == global::TileType.BLOCK;
    }

    private void Awake()
    {
        sr = GetComponentInChildren<SpriteRenderer>();
    }

    /// <summary>
    /// Only variation 1 changes the sprite, and Awake must have run first so sr is set.
    /// </summary>
    public void SetVariation(int variationType)
    {
        if (variationType == 1)
        {
            sr.sprite = type1;
        }
    }

    [System.Serializable]
    public struct AlternativeTile
    {
        public int chance;
        public GameObject tileObject;
    }
}
