/*
 * Drops Time.timeScale for slow motion, then Update eases it back to DefaultTimeScale using
 * unscaled time, keeping the physics step proportional.
 */
using UnityEngine;

public class TimeManager : SingletonBehaviour<TimeManager>
{
    private bool kick;
    private float chargeFactor = 1f;

    public float DefaultTimeScale = 1f;
    public float kickSlowdownFactor = 0.05f;
    public float kickSlowdownLength = 2f;
    public float slowdownFactor = 0.05f;
    public float slowdownLength = 2f;

    private void Update()
    {
        if (SingletonBehaviour<MatchLogic>.Instance.Paused)
            return;

        if (kick)
        {
            // Recovery is 1/kickSlowdownLength/chargeFactor per real second, so a larger
            // chargeFactor recovers more slowly; for example, length 2 and charge 2 gives 0.25/s.
            Time.timeScale = Mathf.Clamp(Time.timeScale + 1f / kickSlowdownLength / chargeFactor * Time.unscaledDeltaTime, 0f, DefaultTimeScale);
            // This keeps the fixed step at 0.02 × timeScale, so physics runs as many steps per
            // scaled second as at normal speed.
            Time.fixedDeltaTime = Time.timeScale * .02f;
            return;
        }

        // Defaults give 0.5/s, so climbing from 0.05 to 1 takes 1.9 real seconds.
        Time.timeScale = Mathf.Clamp(Time.timeScale + 1f / slowdownLength * Time.unscaledDeltaTime, 0f, DefaultTimeScale);
        Time.fixedDeltaTime = Time.timeScale * .02f;
    }

    public void DoSlowMotion()
    {
        kick = false;
        Time.timeScale = slowdownFactor;
        Time.fixedDeltaTime = Time.timeScale * .02f;
    }

    public void DoKickSlowmotion(float chargeFactor)
    {
        kick = true;
        this.chargeFactor = chargeFactor;

        Time.timeScale = kickSlowdownFactor;
        Time.fixedDeltaTime = Time.timeScale * .02f;
    }
}
