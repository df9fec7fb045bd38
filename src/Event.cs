using UnityEngine;

/// <summary>
/// The event the visitor plays in (EventManager.CurrentEvent). ScoreType holds one of the
/// EVENT_SCORE_TYPE_* values, read as a ScoreType.
/// </summary>
[System.Serializable]
public class Event
{
    [SerializeField]
    public string Name { get; set; }

    [SerializeField]
    public int ScoreType { get; set; }

    [SerializeField]
    public Media MapImage { get; set; }

    [SerializeField]
    public Media LogoImage { get; set; }
}
