/*
 * Holds one shared set of visitor state: the current visitor, a ranking list, collected picture
 * URLs and an activation flag. Loading and registering set the current visitor and pass network
 * work to APIManager. Registration and activation-code results come back through the Commit
 * methods, which pass them to every registered listener. Scores are added only while the visitor's
 * data is not finished, then sent and saved locally. CleanAllData deletes the stored files and
 * clears the current visitor, so a later LoadVisitor calls Load again.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using static AppConstants;

public class VisitorManager
{

    /// <summary>
    /// Created on first GetInstance; Reset sets it to null so the next GetInstance builds a new
    /// manager with empty lists and no listeners.
    /// </summary>
    private static VisitorManager Instance;
    private List<OnVisitorChangeListener> VisitorChangeListeners;

    private VisitorManager()
    {
        this.CurrentVisitor = null;
        this.VisitorChangeListeners = new List<OnVisitorChangeListener>();
        this.Ranking = new List<Visitor>();
        PicturesUrl = new List<string>();
        this.Activated = false;
    }

    public Visitor CurrentVisitor { get; set; }
    public List<Visitor> Ranking { get; set; }
    public List<string> PicturesUrl { get; set; }
    public bool Activated { get; set; }
    public System.DateTime LastUpdate { get; set; }

    public static VisitorManager GetInstance()
    {
        if (Instance == null)
        {
            Instance = new VisitorManager();
        }
        return Instance;
    }

    public static void Reset()
    {
        Instance = null;
    }

    public void RefreshRanking()
    {
        APIManager.GetInstance().UpdateScoreInfos();
    }
    public void AddVisitorToRanking(Visitor V)
    {
        if (!Ranking.Contains(V))
        {
            Ranking.Add(V);
        }
    }

    public int GetRankingSize() => Ranking.Count;

    /// <summary>
    /// Returns the zero-based index of the first entry with the same Id. A visitor not in the
    /// ranking gets the list count, e.g. 3 for a three-entry ranking, one past the last index.
    /// </summary>
    public int GetVisitorPosition(Visitor visitor)
    {
        int i = 0;
        foreach (var v in Ranking)
        {
            if (v.Id == visitor.Id)
            {
                return i;
            }
            else
            {
                i++;
            }
        }
        return GetRankingSize();
    }

    #region Observers

    public void AddVisitorListener(OnVisitorChangeListener Listener)
    {
        this.VisitorChangeListeners.Add(Listener);
    }

    public bool RemoveVisitorListener(OnVisitorChangeListener Listener)
    {
        return this.VisitorChangeListeners.Remove(Listener);
    }
    #endregion

    #region Application

    public void CommitRegistration(int StatusCode)
    {
        foreach (OnVisitorChangeListener v in VisitorChangeListeners)
        {
            v.OnRegistrationCompleted(StatusCode);
        }
    }

    public void CommitUpdateCode(bool Success)
    {
        // The flag is set before listeners are notified, so they can read the new value.
        GetInstance().Activated = Success;
        foreach (OnVisitorChangeListener v in VisitorChangeListeners)
        {
            v.OnUpdatedActivationCode(Success);
        }
    }

    public void LoadVisitor()
    {
        if (CurrentVisitor != null)
        {
            return;
        }
        Visitor V = new Visitor();
        V.Load();
        // An Id of 0 after loading counts as no saved visitor and leaves CurrentVisitor null; the
        // ranking is refreshed in both cases.
        if (V.Id != 0)
        {
            this.CurrentVisitor = V;
        }
        RefreshRanking();
    }

    public void Register(Visitor V)
    {
        GetInstance().CurrentVisitor = V;
        APIManager.GetInstance().RegisterPlayer(V);
    }

    public void AddScore(float Score)
    {
        // Requires a current visitor; once its data is marked finished, later scores are ignored.
        if (!CurrentVisitor.VisitorData.Finished)
        {
            ScoreUIManager.GetInstance().Show(true);
            ScoreEffectManager.GetInstance().Launch($"+ {Score}", false, 0.2f);
            // The score is added before the API update and Persist, so both use the new total.
            CurrentVisitor.VisitorData.Score += Score;

            APIManager.GetInstance().UpdateVisitorScore();
            CurrentVisitor.Persist();
        }
    }

    public void CleanAllData()
    {
        if (File.Exists(ENTITY_VISITOR_FILE))
        {
            File.Delete(ENTITY_VISITOR_FILE);
        }
        if (File.Exists(ENTITY_JOURNEYLINE_FILE))
        {
            File.Delete(ENTITY_JOURNEYLINE_FILE);
        }
        CurrentVisitor = null;
    }

    public void AddPictureUrl(string Url)
    {
        if (PicturesUrl.Contains(Url))
        {
            return;
        }
        PicturesUrl.Add(Url);
    }

    public int GetPicturesCount()
    {
        // Returns 0 if the list has been set to null.
        if (this.PicturesUrl == null)
        {
            return 0;
        }
        return PicturesUrl.Count;
    }
    #endregion
}
