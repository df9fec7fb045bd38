/// <summary>
/// Waypoint content kinds numbered one to seven, so the default zero matches none.
/// </summary>
public enum WayPointType {
    QUESTION = 1,
    IMAGE = 2,
    AUDIO = 3,
    VIDEO = 4,
    TEXT = 5,
    LINK = 6,
    SNAP = 7
}
