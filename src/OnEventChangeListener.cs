/// <summary>
/// Callback contract that is passed the new game status as an integer.
/// </summary>
public interface OnEventChangeListener
{
    void GameStatusChanged(int GameStatus);
}
