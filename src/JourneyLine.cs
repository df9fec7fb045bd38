using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// The visitor's run through the event (Visitor.VisitorData), saved to its own file. Id is the
/// server's journey line id, 0 until registration. CurrentGameTime is in minutes and
/// WalkedKilometers comes from the server's step data.
/// </summary>
[System.Serializable]
public class JourneyLine
{
    [SerializeField]
    public int Id { get; set; }

    [SerializeField]
    public float Score { get; set; }

    [SerializeField]
    public bool Finished { get; set; }

    [SerializeField]
    public Team Team { get; set; }

    [SerializeField]
    public int CurrentGameTime { get; set; }

    [SerializeField]
    public float WalkedKilometers { get; set; }

    public void Persist()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(AppConstants.ENTITY_JOURNEYLINE_FILE);
        bf.Serialize(file, this);
        file.Close();
    }

    /// <summary>
    /// Like Visitor.Load, a file that fails to deserialize is deleted.
    /// </summary>
    public void Load()
    {
        if (!File.Exists(AppConstants.ENTITY_JOURNEYLINE_FILE))
            return;

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(AppConstants.ENTITY_JOURNEYLINE_FILE, FileMode.Open);
        try
        {
            JourneyLine line = (JourneyLine)bf.Deserialize(file);
            file.Close();
            Id = line.Id;
            Score = line.Score;
            Finished = line.Finished;
            Team = line.Team;
            CurrentGameTime = line.CurrentGameTime;
            WalkedKilometers = line.WalkedKilometers;
        }
        catch (System.Exception e)
        {
            file.Close();
            Debug.LogError(e.Message);
            File.Delete(AppConstants.ENTITY_JOURNEYLINE_FILE);
        }
    }

    public override string ToString()
    {
        return "JourneyLine [Id=" + Id + ",Score=" + Score + ",Finished=" + Finished + ",Team=" + (Team == null ? string.Empty : Team.Name) + "]";
    }
}
