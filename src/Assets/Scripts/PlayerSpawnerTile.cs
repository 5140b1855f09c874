/*
 * Rule tile that passes its SpawnPriority to the PlayerObjectSpawner on the game object it
 * instantiates. It then continues with normal RuleTile startup.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New Player Spawner Tile",
    menuName = "2D Extras/Tiles/Custom/Player Spawner Tile")]
public class PlayerSpawnerTile : RuleTile
{
    public int SpawnPriority;

    public override bool StartUp(Vector3Int location, UnityEngine.Tilemaps.ITilemap tilemap,
        GameObject instantiatedGameObject)
    {
        // Tiles that have no instantiated object, or whose object lacks a spawner, skip straight
        // to the base startup.
        if (instantiatedGameObject != null)
        {
            var spawnerObject = instantiatedGameObject.GetComponent<PlayerObjectSpawner>();
            if (spawnerObject != null)
                spawnerObject.SpawnPriorityFromSpawnerTile = SpawnPriority;
        }

        return base.StartUp(location, tilemap, instantiatedGameObject);
    }
}
