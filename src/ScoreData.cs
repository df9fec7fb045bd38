/// <summary>
/// One row of the leaderboard.
/// </summary>
public class ScoreData
{
    public string Name;
    public int Position;
    public float Score;
}
