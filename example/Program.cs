// The start: plays Unity's part for the game's scripts. It sets the data folder, starts the
// server stand-in on loopback, builds the scenes in code (Scenes.cs), registers the visitor and
// installs the event when the data folder has none (Install.cs), loads the first scene, then runs
// frames while it reads typed lines and prints the screen after each.
//
//   dotnet run --project example/Example.csproj -- [--data DIR] [--event FILE] [--name NAME] [--scene NAME]
//
// Typed lines: tap <path> | back | show <marker> | hide <marker> | wait <seconds> | scene <name> | screen | quit
// (a path starts at a root object: "CanvasMain/Container/Buttons/MarkersButton"; "#" starts a comment).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;

static class Program
{
    static int Main(string[] args)
    {
        string data = "data", eventFile = Path.Combine(AppContext.BaseDirectory, "sample", "event.json");
        string name = "Alex Martin", scene = "Splash";
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (value == null ? null : args[i])
            {
                case "--data": data = value; break;
                case "--event": eventFile = value; break;
                case "--name": name = value; break;
                case "--scene": scene = value; break;
                default:
                    Console.Error.WriteLine("usage: [--data DIR] [--event FILE] [--name NAME] [--scene Splash|Start|Scanner|LightScanner]");
                    return 2;
            }
        }

        // Before AppConstants is first touched: its file paths are built from it.
        StandIn.PersistentDataPath = Path.GetFullPath(data);
        Directory.CreateDirectory(StandIn.PersistentDataPath);
        using Backend.BackendServer server = Backend.BackendServer.Start();
        AppConstants.API_URL = server.Url;
        AppConstants.API_URL_PROTOCOL = "http://";
        Scenes.Register();

        if (!File.Exists(AppConstants.ENTITY_VISITOR_FILE) && !Install.Visitor(name))
            return 1;
        if (!File.Exists(AppConstants.ENTITY_EVENT_FILE))
            Install.Event(eventFile);

        SceneManager.LoadScene(scene);
        StandIn.Wait(1);
        Print();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "tap":
                    GameObject target = Find(arg);
                    if (target == null) Console.WriteLine("(no object " + arg + ")");
                    else { StandIn.Tap(target); StandIn.Wait(1); }
                    break;
                case "back": StandIn.Press("Cancel"); StandIn.Wait(1); break;
                case "show":
                case "hide":
                    if (!Scenes.Targets.TryGetValue(arg, out TrackableBehaviour marker)) Console.WriteLine("(no marker " + arg + ")");
                    else { marker.SetStatus(command == "show" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NO_POSE); StandIn.Wait(1); }
                    break;
                case "wait":
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) StandIn.Wait(seconds);
                    break;
                case "scene":
                    if (!StandIn.Scenes.ContainsKey(arg)) Console.WriteLine("(no scene " + arg + ")");
                    else { SceneManager.LoadScene(arg); StandIn.Wait(1); }
                    break;
                case "screen": break;
                case "quit": return 0;
                default:
                    Console.WriteLine("(commands: tap <path>, back, show <marker>, hide <marker>, wait <seconds>, scene <name>, screen, quit)");
                    continue;
            }
            Print();
        }
        return 0;
    }

    /// <summary>A root by name (inactive ones too), then children by name; "Name[2]" is the second of that name.</summary>
    static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        GameObject g = GameObject.Find("/" + parts[0]) ?? Scenes.Roots.LastOrDefault(r => r != null && r.name == parts[0]);
        for (int i = 1; i < parts.Length && g != null; i++)
        {
            string name = parts[i];
            int n = 1, open = name.LastIndexOf('[');
            if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out n)) name = name.Substring(0, open);
            g = g.transform.Cast<Transform>().Where(c => c.name == name).Skip(n - 1).FirstOrDefault()?.gameObject;
        }
        return g;
    }

    static string Below(Transform t, Transform top) => t.parent == null || t.parent == top ? t.name : Below(t.parent, top) + "/" + t.name;

    /// <summary>The screen's texts and images, then what the camera sees drawn on each tracked target.</summary>
    static void Print()
    {
        Console.WriteLine("---- " + StandIn.CurrentScene + " ----");
        Console.WriteLine(StandIn.Screen());
        foreach (var pair in Scenes.Targets.Where(p => p.Value != null && p.Value.CurrentStatus >= TrackableBehaviour.Status.DETECTED))
        {
            var shown = pair.Value.GetComponentsInChildren<Renderer>().Where(r => r.enabled).Select(r => Below(r.transform, pair.Value.transform)
                + (r.sharedMaterial?.mainTexture is Texture t ? " [" + (string.IsNullOrEmpty(t.name) ? "" : t.name + " ") + t.width + "x" + t.height + "]" : "")).ToList();
            Console.WriteLine("(camera on " + pair.Key + ": " + (shown.Count == 0 ? "nothing drawn" : string.Join(", ", shown)) + ")");
        }
        Console.WriteLine();
    }
}
