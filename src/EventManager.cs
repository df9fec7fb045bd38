using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Holds the event being played, saved with BinaryFormatter in ENTITY_EVENT_FILE, and tells its
/// listeners when it is loaded and when the game is finished.
/// </summary>
public class EventManager
{
    private static EventManager Instance;
    private List<OnEventChangeListener> EventListeners;

    private EventManager()
    {
        EventListeners = new List<OnEventChangeListener>();
    }

    /// <summary>
    /// Set it and call CommitChanges to install an event.
    /// </summary>
    public Event CurrentEvent { get; set; }

    public static EventManager GetInstance()
    {
        if (Instance == null)
            Instance = new EventManager();
        return Instance;
    }

    /// <summary>
    /// The next GetInstance builds a fresh manager with no event and no listeners.
    /// </summary>
    public static void Reset()
    {
        Instance = null;
    }

    public void AddEventListener(OnEventChangeListener Listener)
    {
        EventListeners.Add(Listener);
    }

    public bool RemoveEventListener(OnEventChangeListener Listener)
    {
        return EventListeners.Remove(Listener);
    }

    /// <summary>
    /// Reads the stored event and tells the listeners GAME_STATUS_LOADED, or
    /// GAME_STATUS_NOT_AVAILABLE when there is none. A file that fails to deserialize is deleted.
    /// </summary>
    public void LoadEvent()
    {
        string DataPath = AppConstants.ENTITY_EVENT_FILE;
        if (File.Exists(DataPath))
        {
            BinaryFormatter Formatter = new BinaryFormatter();
            FileStream FileStream = File.Open(DataPath, FileMode.Open);
            try
            {
                CurrentEvent = (Event)Formatter.Deserialize(FileStream);
                FileStream.Close();
            }
            catch (System.Exception E)
            {
                FileStream.Close();
                Debug.LogError(E.Message);
                File.Delete(DataPath);
            }
        }

        NotifyStatus(CurrentEvent != null ? AppConstants.GAME_STATUS_LOADED : AppConstants.GAME_STATUS_NOT_AVAILABLE);
    }

    /// <summary>
    /// Saves the current event; nothing is written while there is none.
    /// </summary>
    public void CommitChanges()
    {
        if (CurrentEvent == null)
            return;

        BinaryFormatter Formatter = new BinaryFormatter();
        FileStream FileStream = File.Create(AppConstants.ENTITY_EVENT_FILE);
        Formatter.Serialize(FileStream, CurrentEvent);
        FileStream.Close();
    }

    /// <summary>
    /// Called after each unlock: once every waypoint is unlocked, the visitor's journey line is
    /// marked finished, saved and sent, and the listeners hear GAME_STATUS_FINISHED (only once).
    /// </summary>
    public void CheckEventStatus()
    {
        WaypointManager Waypoints = WaypointManager.GetInstance();
        Visitor CurrentVisitor = VisitorManager.GetInstance().CurrentVisitor;

        if (Waypoints.GetWaypointCount() == 0 || Waypoints.GetUnlockedWaypointCount() < Waypoints.GetWaypointCount())
            return;
        if (CurrentVisitor == null || CurrentVisitor.VisitorData.Finished)
            return;

        CurrentVisitor.VisitorData.Finished = true;
        CurrentVisitor.Persist();
        APIManager.GetInstance().UpdateFinished();
        NotifyStatus(AppConstants.GAME_STATUS_FINISHED);
    }

    private void NotifyStatus(int GameStatus)
    {
        // A copy, so a listener may remove itself while being told.
        foreach (OnEventChangeListener Listener in EventListeners.ToArray())
        {
            Listener.GameStatusChanged(GameStatus);
        }
    }
}
