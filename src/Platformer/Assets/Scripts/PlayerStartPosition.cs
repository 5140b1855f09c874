/*
 * Makes this marker either the exit or the entrance. For the exit it enables its InvisibleDoor
 * child, which is found even while inactive. For the entrance it hides that door and spawns a
 * player bound to input player 0.
 */
using UnityEngine;

public class PlayerStartPosition : MonoBehaviour
{
    public GameObject playerPrefab;

    public void SetGoal(bool isExit)
    {
        var door = GetComponentInChildren<InvisibleDoor>(true);
        if (door != null)
            door.gameObject.SetActive(isExit);

        if (!isExit)
        {
            var player = Instantiate(playerPrefab, transform.position, Quaternion.identity).GetComponent<PlayerLogic>();
            player.RewiredPlayerId = 0;
            player.InitializeRewiredAndSprites();
        }
    }
}
