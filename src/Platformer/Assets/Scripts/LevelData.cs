/*
 * Supplies prefabs for level pieces. Tiles are looked up by map character; treasures, rocks, floor
 * and ceiling enemies and webs each come from a roll against their own 0–1 chance. The roll
 * getters return the prefab or null, so callers spawn only on non-null; SpawnWeb rolls and places
 * a web itself.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
    [System.Serializable]
    public struct TilePrefab
    {
        public char tile;
        public GameObject prefab;
    }

    public TilePrefab[] tilePrefabs;

    public GameObject treasurePrefab;
    [Range(0f, 1f)]
    public float treasureChance;

    public GameObject rockPrefab;
    [Range(0f, 1f)]
    public float rockChance;

    public GameObject floorEnemyPrefab;
    [Range(0f, 1f)]
    public float floorEnemyChance;

    public GameObject ceilingEnemyPrefab;
    [Range(0f, 1f)]
    public float ceilingEnemyChance;

    public GameObject webPrefab;
    [Range(0f, 1f)]
    public float webChance;

    public GameObject GetTilePrefab(char tile)
    {
        // Returns the first entry whose char matches, so a later duplicate is never used; an
        // unmatched char or an empty table gives null.
        foreach (var tilePrefab in tilePrefabs)
        {
            if (tilePrefab.tile == tile)
                return tilePrefab.prefab;
        }

        return null;
    }

    public GameObject GetTreasurePrefab()
    {
        return ByChance(treasurePrefab, treasureChance);
    }

    public GameObject GetRockPrefab()
    {
        return ByChance(rockPrefab, rockChance);
    }

    public GameObject GetFloorEnemy()
    {
        return ByChance(floorEnemyPrefab, floorEnemyChance);
    }

    public GameObject GetCeilingEnemyPrefab()
    {
        return ByChance(ceilingEnemyPrefab, ceilingEnemyChance);
    }

    public void SpawnWeb(Transform tile, int x, int y)
    {
        var web = ByChance(webPrefab, webChance);
        if (web != null)
        {
            Instantiate(web, tile.position + new Vector3(x, y, 0), Quaternion.identity, tile);
        }
    }

    private static GameObject ByChance(GameObject prefab, float chance)
    {
        // Random.value is in [0, 1], so a chance of 0.25 passes about one roll in four and 1
        // always passes; the > 0 test keeps 0 from passing on a roll of exactly 0.
        if (chance > 0f && Random.value <= chance)
            return prefab;

        return null;
    }
}
