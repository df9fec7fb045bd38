// What the app's missing first screens would have done before "Splash": register the visitor
// with the server and install the event (downloaded in the app, read here from a JSON file with
// its media files beside it), all through the game's own managers.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

static class Install
{
    class Listener : OnVisitorChangeListener
    {
        public int? Status;
        public void OnUpdatedActivationCode(bool success) { }
        public void OnRegistrationCompleted(int status) { Status = status; }
    }

    /// <summary>Registers the visitor and runs frames until the server has answered.</summary>
    public static bool Visitor(string name)
    {
        var listener = new Listener();
        VisitorManager.GetInstance().AddVisitorListener(listener);
        VisitorManager.GetInstance().Register(new Visitor { Name = name, Email = name.ToLowerInvariant().Replace(' ', '.') + "@example.org" });
        for (int i = 0; i < 3000 && listener.Status == null; i++) StandIn.Frame();
        VisitorManager.GetInstance().RemoveVisitorListener(listener);
        Console.WriteLine(listener.Status == AppConstants.REGISTRATION_OK ? "Registered " + name
            : "Registration failed (status " + listener.Status + ")");
        return listener.Status == AppConstants.REGISTRATION_OK;
    }

    /// <summary>The event's fields, then each waypoint with its medias and questions.</summary>
    public static void Event(string file)
    {
        JObject json = JObject.Parse(File.ReadAllText(file));
        string from = Path.GetDirectoryName(Path.GetFullPath(file));
        string to = Path.Combine(StandIn.PersistentDataPath, "medias");
        Directory.CreateDirectory(to);

        Media FileMedia(JToken m, string prefix)
        {
            var media = new Media { Name = (string)m["name"] ?? (string)m["file"], Description = (string)m["description"], Type = (int?)m["type"] ?? 0, IsLoaded = true };
            string name = (string)m["file"];
            if (name != null)
            {
                string local = Path.Combine(to, prefix + Path.GetFileNameWithoutExtension(name));
                File.Copy(Path.Combine(from, name), local + Path.GetExtension(name), true);
                media.SetWebPath("medias/" + name);
                media.Path = local;
            }
            else if (m["url"] != null)
                media.SetWebPath((string)m["url"]);
            return media;
        }

        EventManager.GetInstance().CurrentEvent = new global::Event
        {
            Name = (string)json["name"],
            ScoreType = (int)json["scoreType"],
            MapImage = json["map"] == null ? null : FileMedia(new JObject { ["file"] = json["map"] }, "event-"),
            LogoImage = json["logo"] == null ? null : FileMedia(new JObject { ["file"] = json["logo"] }, "event-")
        };
        EventManager.GetInstance().CommitChanges();

        foreach (JToken w in json["waypoints"])
        {
            int number = (int)w["number"];
            var waypoint = new Waypoint { Id = (int)w["id"] };
            WaypointContent c = waypoint.Content;
            c.Id = waypoint.Id;
            c.Number = number;
            c.Name = (string)w["name"];
            c.Description = (string)w["description"];
            c.Clue = (string)w["clue"];
            c.Latitude = (double?)w["latitude"] ?? 0;
            c.Longitude = (double?)w["longitude"] ?? 0;
            foreach (JToken m in w["contents"] ?? new JArray())
                c.AddContentMedia(FileMedia(m, "wp" + number + "-"));
            foreach (JToken m in w["ar"] ?? new JArray())
            {
                Media media = FileMedia(m, "wp" + number + "-ar-");
                media.IsAr = true;
                media.Type = media.IsModelFile() ? AppConstants.AUGMENTED_CONTENT_TYPE_MODEL : AppConstants.AUGMENTED_CONTENT_TYPE_IMAGE;
                media.ExtraInfo = new Media3DInfos { Id = number };
                if (m["info"] != null)
                {
                    media.ExtraInfoString = m["info"].ToString();
                    media.ExtraInfo.ParseJSON(media.ExtraInfoString);
                }
                c.AddArMedia(media);
            }
            foreach (JToken q in w["questions"] ?? new JArray())
            {
                var question = new Question { Id = (int)q["id"], Content = (string)q["content"], Comment = (string)q["comment"] };
                int n = 0;
                foreach (JToken a in q["answers"])
                    question.AddAnswer(new Answer { Id = (int)a["id"], Content = (string)a["content"], IsCorrect = (bool)a["correct"], Number = ++n });
                c.AddQuestion(question);
            }
            WaypointManager.GetInstance().AddWaypoint(waypoint);
        }
        Console.WriteLine("Installed event " + json["name"] + " (" + WaypointManager.GetInstance().GetWaypointCount() + " waypoints)");
    }
}
