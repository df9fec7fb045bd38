/// <summary>
/// Callback contract whose one method takes no arguments, so beacon data must come from elsewhere.
/// </summary>
public interface IOnBeaconListener
{
    void OnRangeBeacons();
}
