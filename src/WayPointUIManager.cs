using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Singleton showing a waypoint's pages one after the other: one page per content media (by its
/// type) then one per question, each shown by the scene's WayPointBehaviour of that type, with
/// the page dots of the paginator. A page's next button validates it (WayPointBehaviour.GoNext);
/// the manager moves on only once that page allows it, and closes after the last one.
/// </summary>
public class WayPointUIManager : MonoBehaviour
{
    private static WayPointUIManager instance;

    [SerializeField]
    private WayPointBehaviour[] ListInstance; // one per WayPointType
    [SerializeField]
    private PaginatorWayPointBehaviour Paginator;

    // Localization key of the next button once a question is validated.
    public string GoNextStepLabel = "WAYPOINT_NEXT_STEP";

    // Set once the photo information panel was seen, so it is not shown again.
    [HideInInspector]
    public bool InformationPhotoDisplayed = false;

    private WayPointContainer Container;
    private int CurrentPage = -1;
    // Whether the open pages were shown by a scan.
    private bool Scanned;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Several instance of WayPointUIManager");
            Destroy(this);
        }
    }

    public static WayPointUIManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Number is the waypoint's Content.Number, its key in WaypointManager.
    /// </summary>
    public void ShowWayPointFromMenu(int number)
    {
        ShowWayPoint(number, false);
    }

    /// <summary>
    /// The pages of a scanned waypoint, unless they are open already. Passing the last one (at
    /// once when there is none) unlocks a still locked waypoint and scores the scan.
    /// </summary>
    public void ShowWayPointFromScan(int number)
    {
        if (Container == null || Container.Id != number)
            ShowWayPoint(number, true);
    }

    private void ShowWayPoint(int number, bool scanned)
    {
        Waypoint waypoint = WaypointManager.GetInstance().Get(number);
        if (waypoint == null)
        {
            Debug.LogError("No waypoint " + number);
            return;
        }
        StopAllCoroutines();
        Close();

        Container = BuildContainer(waypoint);
        Scanned = scanned;
        if (Container.ListItems.Count == 0)
        {
            Container = null;
            if (scanned)
                UnlockScanned(number);
            return;
        }
        Paginator.SetActive(Container.ListItems.Count > 1);
        Paginator.SetTotalPageNumber(Container.ListItems.Count);
        ShowPage(0);
    }

    private WayPointContainer BuildContainer(Waypoint waypoint)
    {
        WayPointContainer container = new WayPointContainer() { Id = waypoint.Content.Number, RealId = waypoint.Id };

        foreach (Media media in waypoint.Content.GetAllContent())
        {
            WayPointItem item = AddItem(container, waypoint, (WayPointType)media.Type);
            if (item == null)
                continue;
            item.Title = media.Name;
            item.Text = media.Description;
            item.Media = media;
            if (item.Type == WayPointType.IMAGE && !media.IsImageGIF())
                item.Image = UIUtility.LoadImageFromMedia(media);
            else if (item.Type == WayPointType.VIDEO)
                item.urlVideo = File.Exists(media.GetLocalPath()) ? media.GetLocalPath() : media.WebPath;
            else if (item.Type == WayPointType.LINK)
                item.LinkURL = media.WebPath;
        }

        foreach (Question question in waypoint.Content.GetAllQuestions())
        {
            WayPointItem item = AddItem(container, waypoint, WayPointType.QUESTION);
            if (item == null)
                continue;
            item.IdQuestion = question.Id;
            item.Question = question.Content;
            item.Text = question.Comment; // shown once answered
            item.Answers = question.Answers.OrderBy(answer => answer.Number)
                .Select(answer => new WayPointAnswerItem() { Id = answer.Id, Label = answer.Content, Correct = answer.IsCorrect })
                .ToList();
        }
        return container;
    }

    /// <summary>
    /// Adds the item with the scene's page of its type; null when the scene has no such page.
    /// </summary>
    private WayPointItem AddItem(WayPointContainer container, Waypoint waypoint, WayPointType type)
    {
        WayPointBehaviour page = ListInstance.FirstOrDefault(behaviour => behaviour.GetTypeWayPoint() == type);
        if (page == null)
        {
            Debug.LogWarning("No waypoint page for type " + type);
            return null;
        }
        WayPointItem item = new WayPointItem()
        {
            Id = container.Id,
            RealId = waypoint.Id,
            Title = waypoint.Content.Name,
            Order = container.ListItems.Count,
            Type = type
        };
        container.ListItems.Add(item);
        container.ListInstance.Add(page);
        return item;
    }

    private void ShowPage(int page)
    {
        CurrentPage = page;
        WayPointItem item = Container.ListItems[page];
        WayPointBehaviour behaviour = Container.ListInstance[page];
        // Shown first: a closed page is inactive, and its setup looks for objects inside it.
        behaviour.Show();
        behaviour.SetupWayPointItem(item);
        behaviour.PrepareToBeSeen();
        Paginator.SetPageNumber(page);

        if (item.Type == WayPointType.AUDIO && item.Audio == null)
            StartCoroutine(LoadAudio(item, behaviour));
    }

    /// <summary>
    /// Reads the sound from its local file, then sets the page up again if it is still shown.
    /// </summary>
    private IEnumerator LoadAudio(WayPointItem item, WayPointBehaviour behaviour)
    {
        string path = item.Media.GetLocalPath();
        string lower = path.ToLower();
        UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip("file://" + path,
            lower.EndsWith(".wav") ? AudioType.WAV : lower.EndsWith(".ogg") ? AudioType.OGGVORBIS : AudioType.MPEG);
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
        {
            Debug.LogError("Cannot read sound " + path + ": " + request.error);
            yield break;
        }
        item.Audio = DownloadHandlerAudioClip.GetContent(request);
        if (Container != null && Container.ListItems[CurrentPage] == item)
            behaviour.SetupWayPointItem(item);
    }

    /// <summary>
    /// Called by the pages after validation: next page, or closing after the last one.
    /// </summary>
    public void GoNext()
    {
        if (Container == null || !Container.ListInstance[CurrentPage].CanGoNextItem())
            return;

        if (CurrentPage + 1 >= Container.ListItems.Count)
        {
            int number = Container.Id;
            Close();
            if (Scanned)
                UnlockScanned(number);
            return;
        }
        Container.ListInstance[CurrentPage].Hide();
        ShowPage(CurrentPage + 1);
    }

    // Scored before the unlock: the unlock of the last waypoint finishes the game, and a
    // finished game takes no more points.
    private void UnlockScanned(int number)
    {
        if (WaypointManager.GetInstance().IsUnlocked(number))
            return;
        VisitorManager.GetInstance().AddScore(AppConstants.SCORE_DOING_SCAN);
        WaypointManager.GetInstance().UnlockWaypoint(number);
    }

    private void Close()
    {
        if (Container == null)
            return;

        Container.ListInstance[CurrentPage].Hide();
        Paginator.SetActive(false);
        Container = null;
        CurrentPage = -1;
    }
}
