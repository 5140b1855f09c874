/*
 * Spawns a player only when a slot has been assigned. It copies the slot's Rewired id and team
 * into the new PlayerLogic before calling InitializeRewiredAndSprites, so that call sees the final
 * values.
 */
using UnityEngine;

public class PlayerObjectSpawner : ResetableObjectSpawner
{
    public GameObject PlayerPrefab;
    public int SpawnPriorityFromSpawnerTile;

    public UI_SelectTeamMenu.PlayerSlot PlayerSlot { get; set; }

    protected override GameObject GetResetableObjectPrefab()
    {
        return PlayerSlot != null ? PlayerPrefab : null;
    }

    protected override void OnObjectSpawned(GameObject spawnedObject)
    {
        var player = spawnedObject.GetComponent<PlayerLogic>();
        player.RewiredPlayerId = PlayerSlot.RewiredPlayerId;
        player.PlayerTeam = PlayerSlot.PlayerTeam;
        player.InitializeRewiredAndSprites();
    }
}
