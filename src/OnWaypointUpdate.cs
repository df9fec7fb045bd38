/// <summary>
/// Callback contract that receives a Waypoint both on update and on load.
/// </summary>
public interface OnWaypointUpdate
{
    void GetWaypointUpdate(Waypoint W);
    void WaypointLoaded(Waypoint W);
}
