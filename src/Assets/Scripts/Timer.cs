/*
 * Serializable countdown that adds scaled or unscaled frame time on each Update call, runs an
 * optional action once elapsed time reaches value, and restarts when continuous.
 */
using System;
using UnityEngine;

[Serializable]
public class Timer
{
    [Tooltip("How long to run this timer in seconds")]
    public float value;
    [Tooltip("Does the timer reset automatically and run all the time")]
    public bool continuous = true;
    [Tooltip("Use unscaled time")]
    public bool useUnscaledTime = false;

    Action action;
    float time = 0;

    public void SetAction(Action action)
    {
        this.action = action;
    }

    /// <summary>
    /// Returns true when the threshold is reached; if not continuous, time stays at or above value,
    /// so every later call reruns the action and returns true again.
    /// </summary>
    public bool Update()
    {
        if (useUnscaledTime)
        {
            time += UnityEngine.Time.unscaledDeltaTime;
        }
        else
        {
            time += UnityEngine.Time.deltaTime;
        }
        if (time >= value)
        {
            if (action != null)
            {
                action();
            }

            if (continuous)
            {
                Reset();
            }
            return true;
        }
        return false;
    }

    public bool IsRunning()
    {
        return time < value;
    }

    public void Reset()
    {
        time = 0;
    }

    /// <summary>
    /// Sets elapsed time to value so IsRunning turns false at once.
    /// </summary>
    public void SetIsFinished()
    {
        time = value;
    }

    public float GetTimer()
    {
        return time;
    }
}
