/*
 * Chooses which ball prefab ResetableObjectSpawner spawns from the match's ball option, and can
 * start the spawned ball's drop right away.
 */
using UnityEngine;

public class BallObjectSpawner : ResetableObjectSpawner
{
    private BallOption selectedBallOption;
    public GameObject[] BallPrefabs;

    protected void OnEnable()
    {
        this.selectedBallOption = MatchSettingsCache.Instance.MatchSettings.BallOption;
    }

    protected override GameObject GetResetableObjectPrefab()
    {
        // Options below Random index BallPrefabs directly; Random picks one of the first four
        // prefabs and stores it, replacing Random; options above Random pick afresh on each call.
        if(this.selectedBallOption < BallOption.Random)
        {
            return this.BallPrefabs[(int) this.selectedBallOption];
        }
        else if(this.selectedBallOption == BallOption.Random)
        {
            this.selectedBallOption = (BallOption) Utils.FairRandom.Range(0, 4);
            return this.BallPrefabs[(int)this.selectedBallOption];
        }
        else
        {
            return this.BallPrefabs[Utils.FairRandom.Range(0, 4)];
        }
    }

    public void DropBall()
    {
        var ball = this.SpawnedObjectInstance.GetComponent<Baseball>();

        // HACK to trigger the Ball Drop animation right away by simulating a 
        // warmup timer change event in the ball instance.
        ball.OnWarmupTimerChange(0);
    }
}
