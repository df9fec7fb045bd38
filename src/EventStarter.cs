using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Starts the Scanner scene's data. One frame after the scene's Starts have run (so every menu
/// has subscribed), it loads the waypoints, the event and the visitor, then raises OnDataReady
/// once.
/// </summary>
public class EventStarter : MonoBehaviour
{
    private static EventStarter Instance;

    public Action OnDataReady;

    /// <summary>
    /// The scene's starter; it stays returned after its destruction so late OnDestroy
    /// unsubscriptions still work.
    /// </summary>
    public static EventStarter GetInstance()
    {
        return Instance;
    }

    private void Awake()
    {
        Instance = this;
    }

    private IEnumerator Start()
    {
        yield return null;

        WaypointManager.GetInstance().LoadWaypoints();
        EventManager.GetInstance().LoadEvent();
        VisitorManager.GetInstance().LoadVisitor();

        if (OnDataReady != null)
            OnDataReady();
    }
}
