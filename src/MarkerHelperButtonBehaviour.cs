using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.
/// <summary>
/// Help button that reappears 300 s after data load or after its last use, unless the game is over.
/// </summary>
public class MarkerHelperButtonBehaviour : MonoBehaviour
{
    [SerializeField]
    private EndGameUIBehaviour EndGameBehaviour;
    [SerializeField]
    private Button[] ButtonsToSimulate; // Buttons that wake the "NO Found Markers"

    private Button mButton;
    private float TimeToShow = AppConstants.TIME_TO_SHOW_HELPER_CLUE; // 300 sec -> 5 minutes

    // Use this for initialization
    void Start ()
	{
        mButton = GetComponent<Button>();
        EventStarter.GetInstance().OnDataReady += SetupMarkerHelp;
    }

    void SetupMarkerHelp()
    {
        // Set up once: a later data ready would add a second click listener.
        EventStarter.GetInstance().OnDataReady -= SetupMarkerHelp;
        gameObject.SetActive(false);
        // A click replays the listed buttons, hides this one and schedules it again.
        mButton.onClick.AddListener(() =>
        {
            foreach (Button btn in ButtonsToSimulate)
            {
                btn.onClick.Invoke();
            }

            gameObject.SetActive(false);
            // ShowSelf is invoked by name, so renaming that method breaks this call.
            Invoke("ShowSelf", TimeToShow);
        });
        Invoke("ShowSelf", TimeToShow);
    }
    /// <summary>
    /// Has the same effect as a user click.
    /// </summary>
    public void ShowMenuMarker()
    {
        mButton.onClick.Invoke();
    }

    void ShowSelf()
    {
        if(!EndGameBehaviour.IsGameOver())
            gameObject.SetActive(true);
    }
}
