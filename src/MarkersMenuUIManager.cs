/*
 * Rebuilds the marker list UI from all waypoints, sorted by waypoint number. It runs on each
 * data-ready event and on each re-enable after the first fill, clearing the old buttons before
 * adding items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MarkersMenuUIManager : MonoBehaviour
{
    [SerializeField]
    private MarkerListScrollView MarkerListScrollView;

    private bool Initialized;

    void Start()
    {
        EventStarter.GetInstance().OnDataReady += SetMarker;
    }

    private void OnEnable()
    {
        if (Initialized)
            SetMarker();
    }

    public void SetMarker()
    {
        MarkerListScrollView.EmptyButtons();

        List<Waypoint> waypoints = WaypointManager.GetInstance().GetAllWaypoint();
        // Sorted here so the list order does not depend on the order `WaypointManager` returns.
        waypoints = waypoints.OrderBy(wp => wp.Content.Number).ToList();

        foreach (Waypoint wp in waypoints)
        {
            // The clue title and "no clue" texts are fixed French strings, not localized keys.
            // `IsClue` is true only for a non-empty clue.
            MarkerData itemData = new MarkerData()
            {
                Title = wp.Content.Name,
                SubTitle = string.Format("scanné à {0: HH:mm}", wp.UnlockDate),
                Found = wp.IsUnlocked,
                Number = wp.Content.Number,
                IsClue = string.IsNullOrEmpty(wp.Content.Clue) ? false : true,
                ClueTitle = "Petit indice",
                ClueDescription = string.IsNullOrEmpty(wp.Content.Clue) ? "Aucun incide" : wp.Content.Clue
            };
            MarkerListScrollView.itemList.Add(itemData);
        }

        MarkerListScrollView.RefreshDisplay();

        Initialized = true;
    }
}
