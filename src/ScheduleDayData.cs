using System;
using System.Collections.Generic;

/// <summary>
/// One day tab of the schedule with its events.
/// </summary>
public class ScheduleDayData
{
    public DateTime Date;
    public List<ScheduleData> Events = new List<ScheduleData>();
}
