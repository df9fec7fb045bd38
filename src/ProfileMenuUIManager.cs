/*
 * Fills the profile screen from the current visitor and localized format strings. After the first
 * fill, `Update` refills it whenever the visitor manager's `LastUpdate` changes, and re-enabling
 * the screen asks the API to update step data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ProfileMenuUIManager : MonoBehaviour
{
    private ScoreUIManager ScoreManager;

    [SerializeField]
    private Text PlayerName;
    [SerializeField]
    private Text TeamName;
    [SerializeField]
    private Text EmailName;
    [SerializeField]
    private Text RegisterDate;
    [SerializeField]
    private Text DistanceWalked;
    [SerializeField]
    private Text Score;
    [SerializeField]
    private Image ScoreImage;
    [SerializeField]
    private Text Datas;

    private bool Initialized;

    /// <summary>
    /// Last seen `VisitorManager.LastUpdate`; a difference triggers a refill.
    /// </summary>
    private System.DateTime LastUpdate;

    [SerializeField]
    private string RegisterDateFormatKey = "MENU_PROFILE_REGISTER_THE";
    [SerializeField]
    private string WalkedDistanceFormatKey = "MENU_PROFILE_WALKED_DISTANCE";

    void Start()
    {
        ScoreManager = ScoreUIManager.GetInstance();

        EventStarter.GetInstance().OnDataReady += SetupProfileMenu;
    }

    private void OnEnable()
    {
        // Skipped before the first fill, when `Initialized` is still false.
        if (Initialized)
            APIManager.GetInstance().UpdateStepVariables();
    }

    // Update is called once per frame
    void Update()
    {
        if (!Initialized) return;

        if (VisitorManager.GetInstance().LastUpdate != LastUpdate)
        {
            LastUpdate = VisitorManager.GetInstance().LastUpdate;
            SetupProfileMenu();
        }
    }

    static string GetDayOfWeek(System.DayOfWeek dayOfWeek)
    {
        // The day name is used as the localization key.
        return LocalizationManager.Instance.GetText(dayOfWeek.ToString());
    }

    /// <summary>
    /// Splits a count of minutes. 125 gives 2 hours and 5 minutes, 60 gives only the hour part, and
    /// 0 gives "0" minutes. An "s" suffix is passed only for values above 1.
    /// </summary>
    static string GetFormatedGameTime(int gameTime)
    {
        int hours = gameTime / 60;
        int minutes = gameTime % 60;
        string timeformat = string.Empty;

        if (hours > 0)
        {
            timeformat += string.Format(LocalizationManager.Instance.GetText("MENU_SCORE_ACTIVITY_TIME_HOUR"), hours, hours > 1 ? "s" : string.Empty);
        }
        if (hours == 0 || minutes > 0)
        {
            timeformat += string.Format(LocalizationManager.Instance.GetText("MENU_SCORE_ACTIVITY_TIME_MINUTE"), minutes, minutes > 1 ? "s" : string.Empty);
        }
        return timeformat;
    }

    private string GetDataFormated(Visitor CurrentVisitor)
    {
        // The format gets the unlocked count and two plural suffixes, so it may hold up to three
        // placeholders.
        string part1 = string.Format(LocalizationManager.Instance.GetText("MENU_SCORE_ACTIVITY_MARKER") + "\n", WaypointManager.GetInstance().GetUnlockedWaypointCount(), WaypointManager.GetInstance().GetUnlockedWaypointCount() > 1 ? "s" : string.Empty, WaypointManager.GetInstance().GetUnlockedWaypointCount() > 1 ? "s" : string.Empty);
        string part2 = string.Format(LocalizationManager.Instance.GetText("MENU_SCORE_ACTIVITY_TIME") + "\n", GetFormatedGameTime(CurrentVisitor.VisitorData.CurrentGameTime));

        return part1 + part2;
    }

    private void SetupProfileMenu()
    {
        Visitor CurrentVisitor = VisitorManager.GetInstance().CurrentVisitor;

        PlayerName.text = CurrentVisitor.Name;
        TeamName.text = CurrentVisitor.VisitorData.Team != null ? CurrentVisitor.VisitorData.Team.Name : string.Empty;
        EmailName.text = CurrentVisitor.Email;
        // The raw registration date is passed to the localized format, which decides how it is
        // shown.
        RegisterDate.text = string.Format(LocalizationManager.Instance.GetText(RegisterDateFormatKey), CurrentVisitor.RegistrationDate);
        // The value is divided by 1000 and rounded, so 2600 shows as 3.
        DistanceWalked.text = string.Format(LocalizationManager.Instance.GetText(WalkedDistanceFormatKey), Mathf.Round(CurrentVisitor.VisitorData.WalkedKilometers / 1000).ToString(), "s");
        Score.text = CurrentVisitor.VisitorData.Score.ToString();
        ScoreImage.sprite = ScoreManager.GetCurrentSprite();
        Datas.text = GetDataFormated(CurrentVisitor);
        // Enables `Update` refreshes and the `OnEnable` step update.
        Initialized = true;
    }
}
