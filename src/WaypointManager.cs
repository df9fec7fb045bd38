/*
 * Keeps waypoints keyed by their content number in a lazily created shared instance, rewrites the
 * whole dictionary to one binary file after each change, and reads it back through a binder that
 * limits which types may be restored. Unlocking a waypoint marks and dates it, saves, records it
 * as the last unlocked one, tells listeners, and then calls the event and API managers in that
 * order. Loading rebuilds the last unlocked waypoint from the file, and IsWaypointInSequence uses
 * it to accept only the waypoint right after it in number order. The manager starts empty, so
 * LoadWaypoints must run before stored data is visible.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class WaypointManager
{
    /// <summary>
    /// Keys come from Content.Number in AddWaypoint, and Get, IsUnlocked and UnlockWaypoint look up
    /// by that key as a marker id.
    /// </summary>
    [SerializeField]
    private Dictionary<int, Waypoint> Waypoints;
    /// <summary>
    /// Stays null until the first GetInstance call; after Reset the next call builds a new empty
    /// manager that has not loaded the file.
    /// </summary>
    private static WaypointManager Instance;

    private List<OnWaypointUpdate> WaypointListeners;

    private WaypointManager()
    {
        Waypoints = new Dictionary<int, Waypoint>();
        WaypointListeners = new List<OnWaypointUpdate>();
        LastWaypointUnlocked = null;
    }

    public Waypoint LastWaypointUnlocked { get; set; }

    public static WaypointManager GetInstance()
    {
        if (Instance == null)
            Instance = new WaypointManager();

        return Instance;
    }

    public static void Reset()
    {
        Instance = null;
    }

    public void AddWaypoint(Waypoint Waypoint)
    {
        // Dictionary.Add throws on a number that is already present, so a duplicate is never
        // persisted.
        Waypoints.Add(Waypoint.Content.Number, Waypoint);
        Persist();
    }

    public List<Waypoint> GetAllWaypoint()
    {
        // Sorted ascending by number whatever the dictionary order, so index 0 is always the
        // lowest number, which IsWaypointInSequence relies on.
        return Waypoints.Select(wp => wp.Value)
                .OrderBy(wp => wp.Content.Number)
                .ToList();
    }

    public void CleanAllData()
    {
        Waypoints.Clear();
        LastWaypointUnlocked = null;
        // Unlike CommitChanges, this writes even an empty dictionary, so the stored file is
        // overwritten with no waypoints.
        Persist();
    }

    public Media GetByRemoteMediaPath(string RemotePath)
    {
        foreach (Waypoint wp in Waypoints.Values)
        {
            foreach (Media media in wp.Content.GetAllMedias())
            {
                // Returns the first exact match in dictionary enumeration order; media with a null
                // or empty web path never match.
                if (!String.IsNullOrEmpty(media.WebPath) && media.WebPath.Equals(RemotePath))
                    return media;
            }
        }

        return null;
    }

    public int GetWaypointCount()
    {
        return Waypoints.Count;
    }

    public int GetUnlockedWaypointCount()
    {
        int _Number = 0;
        foreach (Waypoint wp in Waypoints.Values)
        {
            if (wp.IsUnlocked)
                ++_Number;
        }

        return _Number;
    }

    public bool IsUnlocked(int MarkerId)
    {
        Waypoint Value;
        // A missing id leaves Value null, so unknown markers report locked.
        this.Waypoints.TryGetValue(MarkerId, out Value);

        return Value != null && Value.IsUnlocked;
    }

    public Waypoint Get(int MarkerId)
    {
        Waypoint Value;
        this.Waypoints.TryGetValue(MarkerId, out Value);
        return Value;
    }

    public void UpdateQuestion(Waypoint Waypoint, Answer Answer)
    {
        // Sends the waypoint's Id rather than its number; nothing is changed or saved locally.
        APIManager.GetInstance().UpdateQuestionInfos(Waypoint.Id, Answer.Number);
    }

    public bool UnlockWaypoint(int MarkerID)
    {
        // Unknown ids return false before any state, save or notification happens.
        if (!Waypoints.ContainsKey(MarkerID))
            return false;

        Waypoint Value;
        this.Waypoints.TryGetValue(MarkerID, out Value);
        Value.IsUnlocked = true;
        Value.UnlockDate = DateTime.Now;

        // Saving comes before the notifications and remote calls, so the unlock is already on disk
        // if a later step throws. Unlocking an already unlocked waypoint again refreshes
        // UnlockDate and repeats every step.
        Persist();

        LastWaypointUnlocked = Value;
        NotifyWPChange(Value);
        EventManager.GetInstance().CheckEventStatus();
        APIManager.GetInstance().AddWaypointScan(Value.Id);

        return true;
    }

    public void CommitChanges()
    {
        // Skipping an empty dictionary keeps a manager that has not loaded yet from overwriting
        // the stored file with nothing.
        if (Waypoints.Count == 0)
            return;

        this.Persist();
    }

    private void NotifyWPChange(Waypoint W)
    {
        foreach (OnWaypointUpdate WL in WaypointListeners)
        {
            WL.GetWaypointUpdate(W);
        }
    }

    private void NotifyWaypointLoaded(Waypoint W)
    {
        foreach (OnWaypointUpdate WL in WaypointListeners)
        {
            WL.WaypointLoaded(W);
        }
    }

    private void Load()
    {
        string DataPath = AppConstants.ENTITY_WAYPOINT_FILE;

        // Without a file the in-memory state is left as it is.
        if (File.Exists(DataPath))
        {
            BinaryFormatter Formatter = new BinaryFormatter();
            // The binder throws for any disallowed type, which lands in the catch below.
            Formatter.Binder = new WaypointDataBinder();
            FileStream FileStream = File.Open(DataPath, FileMode.Open);

            try
            {
                // Reading and loading all data
                Dictionary<int, Waypoint> Data = (Dictionary<int, Waypoint>)Formatter.Deserialize(FileStream);
                FileStream.Close();
                Waypoints = Data;

                // Takes the last unlocked entry from the leading run of unlocked ones by number
                // and stops at the first locked one.
                foreach (KeyValuePair<int, Waypoint> pair in Data.OrderBy((key) => key.Key))
                {
                    // For numbers 1, 2, 3 with 1 and 2 unlocked, this ends on 2; if 1 is locked,
                    // nothing is assigned here.
                    if (pair.Value.IsUnlocked)
                        LastWaypointUnlocked = pair.Value;
                    else
                        break;
                }

            }
            catch (Exception E)
            {
                // On any failure the stream is closed, the error logged and the file deleted, so
                // the next load finds no file.
                FileStream.Close();
                Debug.LogError(E.Message);
                File.Delete(DataPath);
            }
        }
    }

    private void Persist()
    {
        BinaryFormatter Formatter = new BinaryFormatter();
        // File.Create truncates the existing file; IO errors are not caught and reach the caller.
        FileStream FileStream = File.Create(AppConstants.ENTITY_WAYPOINT_FILE);

        Formatter.Serialize(FileStream, Waypoints);
        FileStream.Close();
    }

    public void LoadWaypoints()
    {
        Load();
    }

    /// <summary>
    /// Returns true when there are no waypoints or no media.
    /// </summary>
    public bool AreWaypointContentsLoaded()
    {

        foreach (Waypoint wp in Waypoints.Values)
        {
            foreach (Media media in wp.Content.GetAllMedias())
            {
                if (!media.IsLoaded)
                    return false;
            }
        }

        return true;
    }

    public int GetWaypointContentsARMediaCount()
    {
        int _Number = 0;

        foreach (Waypoint wp in Waypoints.Values)
        {
            _Number += wp.Content.GetArMediasCount();
        }

        return _Number;
    }

    public int GetWaypointContentsMediaCount()
    {
        int _Number = 0;

        foreach (Waypoint wp in Waypoints.Values)
        {
            _Number += wp.Content.GetAllMedias().Count;
        }

        return _Number;
    }

    public int GetWaypointContentsMediaLoadedCount()
    {
        int _Number = 0;

        foreach (Waypoint wp in Waypoints.Values)
        {
            foreach (Media media in wp.Content.GetAllMedias())
            {
                _Number += media.IsLoaded ? 1 : 0;
            }
        }

        return _Number;
    }

    /// <summary>
    /// Number must be a stored key and the list must not be empty, since Get's result and
    /// WaypointList[0] are used without checks.
    /// </summary>
    public bool IsWaypointInSequence(int Number)
    {
        List<Waypoint> WaypointList = GetAllWaypoint();

        Waypoint Wp = Get(Number);

        // With nothing unlocked, only the lowest-numbered waypoint counts as in sequence.
        if (LastWaypointUnlocked == null && Wp.Content.Number != WaypointList[0].Content.Number)
        {
            return false;
        }

        if (LastWaypointUnlocked != null)
        {

            int Index = -1;
            int LastWaypointUnlockedIndex = -1;

            for (int i = 0; i < WaypointList.Count; i++)
            {
                // Because of the else-if, when Wp is itself the last unlocked waypoint its index
                // is never recorded, which leads to true below.
                if (WaypointList[i].Content.Number == Wp.Content.Number)
                {
                    Index = i;
                }
                else if (WaypointList[i].Content.Number == LastWaypointUnlocked.Content.Number)
                {
                    LastWaypointUnlockedIndex = i;
                }
            }

            // With numbers 1, 2, 3 and 1 last unlocked, asking about 1 gives Index 0 and true, and
            // a last unlocked waypoint not in the list also gives true.
            if (Index < 1 || LastWaypointUnlockedIndex < 0)
            {
                return true;
            }

            // Continuing the example, 2 has Index 1 = 0 + 1 and is accepted, while 3 has Index 2
            // and is rejected.
            if (LastWaypointUnlockedIndex + 1 == Index)
            {
                return true;
            }

            return false;
        }

        return true;
    }

    // Restricts deserialization of the stored waypoint data to the application's own types
    // and to plain core value and collection types.
    private sealed class WaypointDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The type is resolved from the stream's assembly and type name, and an unresolved
            // name is rejected like a disallowed one.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Unexpected type in waypoint data: " + typeName);

            return type;
        }

        private static bool IsAllowed(Type type)
        {
            // Arrays are judged by their element type, recursively, so int[][] passes and an array
            // of a foreign type does not.
            if (type.IsArray)
                return IsAllowed(type.GetElementType());

            Assembly assembly = type.Assembly;
            // Core library types pass only from the System or System.Collections.Generic
            // namespaces, excluding delegates and names ending in SerializationHolder; any
            // assembly other than the core library and this one is refused.
            if (assembly == typeof(object).Assembly)
            {
                if (type.Name.EndsWith("SerializationHolder") || typeof(Delegate).IsAssignableFrom(type))
                    return false;
                if (type.Namespace != "System" && type.Namespace != "System.Collections.Generic")
                    return false;
            }
            else if (assembly != typeof(WaypointManager).Assembly)
            {
                return false;
            }

            // Generic arguments are checked recursively, so Dictionary<int, Waypoint> passes
            // because int and Waypoint both pass.
            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                        return false;
                }
            }

            return true;
        }
    }
}
