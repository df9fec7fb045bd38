/*
 * One day tab in the schedule. Setup sets its label, its selection look and a click listener that
 * reports its index back to the ScheduleScrollListView. Select and UnSelect swap the background
 * sprite (0 selected, 1 not) and the text colour.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ScheduleDayItemViewList : MonoBehaviour
{
    [SerializeField]
    private Text Text;
    [SerializeField]
    private Image Background;
    [SerializeField]
    private Button Button;
    [SerializeField]
    private Sprite[] Backgrounds;

    public Color ColorFontSelected = Color.white; // assigned when days is selected
    public Color ColorFont = Color.blue; // assigned when not selected

    bool Selected = false;
    ScheduleScrollListView mScrollList;
    public void Setup(ScheduleScrollListView scrollList, String Content, int id, bool selected = false)
    {
        Text.text = Content;
        mScrollList = scrollList;
        // Selected is first forced to the opposite value, because Select and UnSelect act only on
        // a change; this way the requested look is always applied.
        if (selected)
        {
            Selected = false;
            Select();
        }
        else
        {
            Selected = true;
            UnSelect();
        }
        Button.onClick.AddListener(() => { mScrollList.DayClicked(id); });
    }

    public void Select()
    {
        if (!Selected)
        {
            Selected = true;
            Background.sprite = Backgrounds[0];
            Text.color = ColorFontSelected;
        }
    }

    public void UnSelect()
    {
        if (Selected)
        {
            Selected = false;
            Background.sprite = Backgrounds[1];
            Text.color = ColorFont;
        }
    }
}
