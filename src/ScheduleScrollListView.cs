/*
 * Shows a schedule as a row of day tabs plus the events of the selected day. RefreshDisplay
 * selects the first day when none is selected, clears everything and rebuilds. Each day gets a
 * fresh tab instantiated under ContentDays, and only the selected day's events get pooled rows
 * under this transform. A tab click calls DayClicked, which changes SelectedDay and rebuilds.
 * EmptyButtons clears the rows, the tabs and the selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class ScheduleScrollListView : MonoBehaviour
{
    // Inspector
    [SerializeField]
    private SimpleObjectPool buttonObjectPool;

    [SerializeField]
    private GameObject DayPrefab;
    [SerializeField]
    private Transform ContentDays;

    // other script can edit it directly
    [HideInInspector]
	public List<ScheduleDayData> itemList;

    ScheduleDayData SelectedDay = null;

    public void RefreshDisplay()
	{
        gameObject.SetActive(false);
        // With an empty itemList the selection stays null and nothing is built.
        if (SelectedDay == null && itemList.Count > 0)
            SelectedDay = itemList[0];
		RemoveButtons();
		AddButtons();
        gameObject.SetActive(true);
    }

    public void EmptyButtons()
    {
        RemoveButtons();
        while (itemList.Count > 0)
            itemList.RemoveAt(0);
        SelectedDay = null;
    }

	private void RemoveButtons()
	{
		while (transform.childCount > 0) {
			GameObject toRemove = transform.GetChild (0).gameObject;
			toRemove.transform.SetParent(null);
			buttonObjectPool.ReturnObject(toRemove);
		}

        // Day tabs are destroyed rather than pooled, and each refresh recreates them from
        // DayPrefab.
        while (ContentDays.childCount > 0)
        {
            GameObject toRemove = ContentDays.GetChild(0).gameObject;
            toRemove.transform.SetParent(null);
            Destroy(toRemove);
        }
    }

    /// <summary>
    /// i is the tab's index into itemList, given in AddButtons; only picking a different day
    /// triggers a rebuild, so clicking the selected tab does nothing.
    /// </summary>
    public void DayClicked(int i)
    {
        if (!SelectedDay.Equals(itemList[i])) // means another
        {
            SelectedDay = itemList[i];
            RefreshDisplay();
        }
    }

    static string GetDayOfWeek(DayOfWeek dayOfWeek)
    {
        // The English enum name of the day serves as the localization key.
        return LocalizationManager.Instance.GetText(dayOfWeek.ToString());
    }

    // Default English language
    static string GetDayOfWeekFromDateTime(DateTime dt)
    {
        // Example: a Monday the 5th gives "MONDAY 5", or "LUNDI 5" when French is the current
        // language.
        string dayOfWeek = dt.DayOfWeek.ToString();

        // French language override
        if (LocalizationManager.Instance.currentLanguageID == LanguageEnum.FRENCH)
        {
            CultureInfo ci = new CultureInfo("fr-FR");
            dayOfWeek = ci.DateTimeFormat.GetDayName(dt.DayOfWeek);
        }
        return String.Format("{0} {1}", dayOfWeek.ToUpper(), dt.Day);
    }

    private void AddButtons()
	{
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject dayButton = Instantiate(DayPrefab, ContentDays); // spawn prefab under Content
            ScheduleDayItemViewList dayElement = dayButton.GetComponent<ScheduleDayItemViewList>();
            // Each tab gets its list index as id and is drawn selected when its day equals
            // SelectedDay.
            dayElement.Setup(this, GetDayOfWeekFromDateTime(itemList[i].Date), i, itemList[i].Equals(SelectedDay));
            dayElement.gameObject.SetActive(true);

            if (itemList[i].Equals(SelectedDay))
            {
                foreach (ScheduleData data in itemList[i].Events)
                {
                    #region NEW BUTTON
                    // Spawn another button
                    GameObject newButton = buttonObjectPool.GetObject();
                    newButton.transform.SetParent(transform); // Slide list

                    // Button component
                    ScheduleItemViewList sceduleItem = newButton.GetComponent<ScheduleItemViewList>();
                    sceduleItem.Setup(data);
                    sceduleItem.gameObject.SetActive(true);
                    #endregion
                }
            }
        }
    }
}
