/*
 * Static events for score, bomb count and health updates. Each raiser invokes its event with ?.,
 * so raising an event that has no subscribers does nothing. The static events keep their
 * subscribers referenced until they unsubscribe.
 */
using System;

public static class GameEventManager
{
    public static event Action ScoreDidUpdate;
    public static event Action BombAmountDidUpdate;
    public static event Action HealthDidUpdate;

    public static void ScoreDidUpdateEvent()
    {
        ScoreDidUpdate?.Invoke();
    }

    public static void BombAmountDidUpdateEvent()
    {
        BombAmountDidUpdate?.Invoke();
    }

    public static void HealthDidUpdateEvent()
    {
        HealthDidUpdate?.Invoke();
    }
}
