/*
 * A plain timer that counts up or down only while active, and only when a caller passes in time
 * through Update. It reports being finished once it reaches endTime in its counting direction.
 * Start, Stop and Reset switch the active flag. Start and Reset rewind to startTime, but Stop
 * keeps the current value.
 */
using UnityEngine;

public class SimpleRoundTimer
{
    public enum TimerType
    {
        Unknown,
        Ascending,
        Descending
    }

    private bool active;
    private readonly float endTime;
    private readonly float startTime;

    private float timer;
    private readonly TimerType type;

    public SimpleRoundTimer(TimerType type, float startTime = 0, float endTime = 0)
    {
        this.type = type;
        this.startTime = startTime;
        this.endTime = endTime;

        timer = startTime;
    }

    public void Start()
    {
        // Calling Start while the timer runs does not restart it.
        if (active == true)
            return;

        timer = startTime;
        active = true;
    }
    public void Stop()
    {
        if (active == false)
            return;

        active = false;
    }
    public void Reset()
    {
        Stop();

        timer = startTime;
    }
    public float GetTimer()
    {
        return timer;
    }
    public bool IsFinished()
    {
        // For example, Ascending from 0 to 30 finishes when timer reaches at least 30. A timer of
        // type Unknown never finishes.
        if (type == TimerType.Ascending && timer >= endTime)
            return true;

        if (type == TimerType.Descending && timer <= endTime)
            return true;

        return false;
    }
    public void Update(float fixedDeltaTime)
    {
        if (!active)
            return;

        // An Unknown timer does not change even while active.
        switch (type)
        {
            case TimerType.Ascending:
                timer += fixedDeltaTime;
                break;
            case TimerType.Descending:
                timer -= fixedDeltaTime;
                break;
        }
    }

}
