/// <summary>
/// Callback contract that receives a new position as a Position value.
/// </summary>
public interface LocationListener
{
    void OnNewPosition(Position Location);
}
