using System.Linq;
using UnityEngine;
using Vuforia;

public class ScannerManager
{
    private static ScannerManager Instance;

    public static ScannerManager GetInstance()
    {
        if (Instance == null)
        {
            Instance = new ScannerManager();
        }
        return Instance;
    }



    public static void Reset()
    {
        Instance = null;
    }

    public bool HasTrackable()
    {
        var stateManager = TrackerManager.Instance.GetStateManager();
        var activeTrackables = stateManager.GetActiveTrackableBehaviours();

        return activeTrackables.Any();
    }

    /// <summary>
    /// Does the scan.
    /// </summary>
    /// <returns>
    /// the point that has been scanned, <see>-1</see> if
    /// marker is not found and <see>-2</see> if the marker is a fresque.
    /// </returns>
    public int DoScan()
    {
        var stateManager = TrackerManager.Instance.GetStateManager();
        var activeTrackables = stateManager.GetActiveTrackableBehaviours();


        if (activeTrackables.Count() == 0)
        {
            // Marker is not find
            return ProcessCheckPoint(false,string.Empty);
        }
        else
        {
            // With several markers in view, only the first reported one is used.
            var trackableBehaviour = activeTrackables.First();
            return ProcessCheckPoint(true, trackableBehaviour.TrackableName);
        }

    }

    private int ProcessCheckPoint(bool success, string CheckPointName)
    {
        if (!success)
            return -1;

        // Checked before parsing, so mural names need no numeric part; the match is
        // case-sensitive.
        if (CheckPointName.Contains("fresque"))
            return -2;

        // Takes the text after the first '-', so "point-3-a" yields 3; a name with no '-' or a
        // non-numeric part throws instead of returning a code.
        var pointId = CheckPointName.Split('-')[1];
        return int.Parse(pointId);
    }
}
