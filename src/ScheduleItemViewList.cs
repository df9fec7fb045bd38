/*
 * Fills one schedule entry's texts from a ScheduleData, with the name and room upper-cased and the
 * time and description shown as given.
 */
using UnityEngine;
using System;
using UnityEngine.UI; // Required when Using UI elements.

public class ScheduleItemViewList : MonoBehaviour
{
	[SerializeField]
	private Text Time;
    [SerializeField]
    private Text Room;
    [SerializeField]
	private Text Name;
    [SerializeField]
	private Text Description;

    public void Setup(ScheduleData data)
    {
        Name.text = data.Name.ToUpper();
        Time.text = data.Time;
        Room.text = data.Room.ToUpper();
        Description.text = data.Description;
    }
}
