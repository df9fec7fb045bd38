/// <summary>
/// One event of a schedule day; Time is shown as given.
/// </summary>
public class ScheduleData
{
    public string Name;
    public string Time;
    public string Room;
    public string Description;
}
