/*
 * Keeps health, bombs and treasures; a hit lowers health by one, then announces it.
 */
using UnityEngine;

public class PlayerVariables : MonoBehaviour
{
    public int Health = 4;
    public int Bombs = 4;
    public int Treasures;

    public void TakeDamage()
    {
        Health -= 1;
        GameEventManager.HealthDidUpdateEvent();
    }
}
