/// <summary>
/// Three proximity modes: two based on indoor beacons and one on outdoor GPS.
/// </summary>
public enum ProximityType
{
    INDOOR_BEACON_DISTANCE,
    INDOOR_BEACON_LIGHT,
    OUTDOOR_GPS_POSITION
}
