using UnityEngine;

/// <summary>
/// End of the game as the UI sees it: the current visitor's journey is finished.
/// </summary>
public class EndGameUIBehaviour : MonoBehaviour
{
    /// <summary>
    /// False while no visitor is loaded.
    /// </summary>
    public bool IsGameOver()
    {
        Visitor visitor = VisitorManager.GetInstance().CurrentVisitor;
        return visitor != null && visitor.VisitorData.Finished;
    }
}
