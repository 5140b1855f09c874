/*
 * Collectible that, on first contact from the Player layer, adds its value to the player's
 * treasure count, spawns an effect, raises the score update event, then destroys itself.
 */
using UnityEngine;

public class Treasure : MonoBehaviour
{

    public enum TreasureState
    {
        UNCOLLECTED,
        COLLECTED
    }

    TreasureState state;
    public GameObject treasureCollectEffect;
    public int value = 500;

    void Awake()
    {
        state = TreasureState.UNCOLLECTED;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // The state check stops a second trigger before destruction from adding the value
            // twice.
            if (state == TreasureState.UNCOLLECTED)
            {
                state = TreasureState.COLLECTED;
                collision.GetComponent<PlayerVariables>().Treasures += value;
                Instantiate(treasureCollectEffect, transform.position, Quaternion.identity);
                GameEventManager.ScoreDidUpdateEvent();
                Destroy(gameObject);
            }
        }
    }
}
