/// <summary>
/// Ball choices: five fixed kinds, plus Random (5) and RandomEachRound (6).
/// </summary>
public enum BallOption
{
    Soccer,
    Basketball,
    Baseball,
    Tennis,
    Volleyball,
    Random = 5,
    RandomEachRound = 6
}
