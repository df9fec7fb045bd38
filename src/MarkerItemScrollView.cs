/*
 * One row of the markers list. Setup fills it from a MarkerData, hiding the number and title until
 * the marker is found. A click shows the clue notification for an unfound clue marker, or opens
 * the waypoint of a found marker.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MarkerItemScrollView : MonoBehaviour
{
    [SerializeField]
    private Text Number;
    [SerializeField]
    private Text Title;
    [SerializeField]
    private Text SubTitle;
    [SerializeField]
    private Image Logo;
    [SerializeField]
    private Sprite[] Logos; // 0 : Found , 1 : locked | 2 : depends clue
    [SerializeField]
    private String ToDiscover = "MENU_MARKERS_TO_DISCOVER";

    // Runtime
    MarkerData mData;

    void Start()
    {
        // Button/Touch Listener
        GetComponent<Button>().onClick.AddListener(() => { HandleClick(); });
    }

    public void Setup(MarkerData data)
    {
        // For an unfound marker the locked sprite is set, but the logo is visible only when the
        // marker is a clue.
        if (!data.Found)
        {
            SubTitle.text = LocalizationManager.Instance.GetText(ToDiscover);
            Number.text = "?";
            Logo.sprite = Logos[1];
            Title.text = "-";
            Logo.gameObject.SetActive(data.IsClue);
        }
        else
        {
            Number.text = data.Number.ToString();
            SubTitle.text = data.SubTitle;
            Logo.sprite = Logos[0];
            Title.text = data.Title;
            Logo.gameObject.SetActive(true);
        }
        mData = data;

        ColoredUI.GetInstance().UpdateExternalElement(gameObject);
    }

    /// <summary>
    /// Reads mData, so Setup must have run before the row is clicked; an unfound marker that is not
    /// a clue does nothing.
    /// </summary>
    public void HandleClick()
    {
        if (mData.IsClue && !mData.Found)
        {
            NotificationScannerManager.GetInstance().ShowNotificationWithText(NotificationTypeLogo.SEARCH_LOGO, mData.ClueTitle, mData.ClueDescription);
        }
        else if (mData.Found)
        {
            WayPointUIManager.GetInstance().ShowWayPointFromMenu(mData.Number);
        }
    }
}
