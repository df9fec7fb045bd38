/// <summary>
/// One row of the markers list.
/// </summary>
public class MarkerData
{
    public int Number;
    public string Title;
    public string SubTitle;
    public bool Found;
    public bool IsClue;
    public string ClueTitle;
    public string ClueDescription;
}
