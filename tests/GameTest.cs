using System;
using System.IO;
using Backend;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: one server stand-in on loopback for the run, a fresh data folder and
/// engine, and the game's singletons reset before each test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly BackendServer Server;

    static GameTest()
    {
        // Set before AppConstants is first read: its file paths are built from it.
        StandIn.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Server = BackendServer.Start();
        AppConstants.API_URL = Server.Url;
        AppConstants.API_URL_PROTOCOL = "http://";
    }

    protected GameTest()
    {
        StandIn.Reset();
        if (Directory.Exists(StandIn.PersistentDataPath))
            Directory.Delete(StandIn.PersistentDataPath, true);
        Directory.CreateDirectory(StandIn.PersistentDataPath);
        VisitorManager.Reset();
        WaypointManager.Reset();
        EventManager.Reset();
        ScannerManager.Reset();
        LocalizationManager.Instance.currentLanguageID = LanguageEnum.ENGLISH;
        lock (Server)
        {
            Server.Lines.Clear();
            Server.Pictures.Clear();
            Server.ScanCounts.Clear();
            Server.Answers.Clear();
        }
    }

    public void Dispose() => StandIn.Reset();

    /// <summary>Runs frames until the condition holds; fails after 10 simulated seconds.</summary>
    protected static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
            StandIn.Frame();
        Assert.True(done(), "condition not reached");
    }

    /// <summary>A visitor registered with the server through the game's own VisitorManager.</summary>
    protected static Visitor Register(string name = "Ann")
    {
        Visitor visitor = new Visitor { Name = name, Email = name + "@example.org" };
        VisitorManager.GetInstance().Register(visitor);
        RunUntil(() => visitor.Id != 0);
        return visitor;
    }

    /// <summary>A waypoint numbered as its marker, with the server id 100 + number.</summary>
    protected static Waypoint AddWaypoint(int number, string name = null)
    {
        Waypoint waypoint = new Waypoint { Id = 100 + number };
        waypoint.Content.Number = number;
        waypoint.Content.Name = name ?? "Point " + number;
        WaypointManager.GetInstance().AddWaypoint(waypoint);
        return waypoint;
    }

    /// <summary>A GameObject with a component whose serialized fields are set as a scene would.</summary>
    protected static T Make<T>(string name, GameObject parent = null, params (string Field, object Value)[] fields) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        T component = go.AddComponent<T>();
        foreach (var (field, value) in fields)
            Set(component, field, value);
        go.SetActive(true);
        return component;
    }

    protected static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var info = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (info != null) { info.SetValue(target, value); return; }
        }
        throw new ArgumentException(field);
    }
}
