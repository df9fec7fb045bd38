/// <summary>
/// The journey a waypoint belongs to (Waypoint.Journey). Nothing reads it yet; it is kept so the
/// stored waypoints keep their shape.
/// </summary>
[System.Serializable]
public class Journey
{
}
