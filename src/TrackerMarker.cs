using UnityEngine;
using Vuforia;

/// <summary>
/// Shows or hides everything under a point marker as Vuforia reports tracking. Finding it scans
/// the point: its AR light, and the pages of its waypoint while that one is still locked.
/// </summary>
public class TrackerMarker : MonoBehaviour, ITrackableEventHandler
{
    protected TrackableBehaviour mTrackableBehaviour;

    protected virtual void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
        bool found = newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;

        foreach (Renderer component in GetComponentsInChildren<Renderer>(true))
            component.enabled = found;
        foreach (Collider component in GetComponentsInChildren<Collider>(true))
            component.enabled = found;
        foreach (Canvas component in GetComponentsInChildren<Canvas>(true))
            component.enabled = found;

        if (found)
            OnTrackingFound();
    }

    protected virtual void OnTrackingFound()
    {
        int number = ScannerManager.GetInstance().DoScan();
        if (number <= 0)
            return;

        ArMediaLoader.GetInstance().OnTrackingFound(number);
        Waypoint waypoint = WaypointManager.GetInstance().Get(number);
        if (waypoint != null && !waypoint.IsUnlocked)
            WayPointUIManager.GetInstance().ShowWayPointFromScan(number);
    }
}
