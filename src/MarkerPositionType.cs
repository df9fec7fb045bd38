/// <summary>
/// Two surfaces a marker can be placed on; FLOOR is the zero default.
/// </summary>
public enum MarkerPositionType {
    FLOOR,
    WALL
}
