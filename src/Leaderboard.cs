/// <summary>
/// The two leaderboards; their names are sent as the board ids.
/// </summary>
public enum Leaderboard
{
    BestDistance,
    HighestLevel
}
