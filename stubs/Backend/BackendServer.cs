// Stand-in for the event platform's server: the routes the game's APIManager calls, kept in
// memory, served over HTTP on a loopback port. Url is "127.0.0.1:PORT/api/" (no protocol, as
// AppConstants.API_URL). Forms come urlencoded (or multipart for pictures/upload); answers are
// JSON, errors {"error": "..."} with an HTTP error status.
//
// POST visitors/register                 name, email, email_can_be_used (1/0)
//   -> {"id": 1, "registration_date": "2024-05-01T10:00:00",
//       "journey_line": {"id": 101, "team": {"id": 1, "name": "Blue"}}}   409 when the name is taken
// POST journeys/lines/{id}/update_score_level     score (invariant float) -> {"score": 600}
// POST journeys/lines/{id}/update_finished        finished (1/0)          -> {"finished": true}
// GET  journeys/lines/{id}/update_step_variable
//   -> {"current_game_time": 12 (minutes since registration), "walked_kilometers": 2600}
// GET  journeys/lines/{id}/get_scores
//   -> [{"id": 1 (visitor), "name": "Ann", "score": 600, "team": {"id": 1, "name": "Blue"}}, ...]
//      best score first
// POST questions/{waypointId}                     journey_line, answer    -> {"waypoint": 4, "answer": 2}
// POST waypoints/upgrade_scan_count/{waypointId}  journey_line            -> {"scan_count": 3}
// POST pictures/upload      multipart: journey_line, picture (file)
//   -> {"id": 3, "url": "127.0.0.1:PORT/api/pictures/files/3.jpg"}
// GET  pictures/journeyline/{id}   -> ["127.0.0.1:PORT/api/pictures/files/3.jpg", ...]
// GET  pictures/files/{n}.jpg      -> the uploaded bytes (image/jpeg)
// Unknown journey line -> 404.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

namespace Backend
{
    public class Line
    {
        public int Id, VisitorId, TeamId;
        public string Name, Email, Team;
        public bool EmailCanBeUsed, Finished;
        public float Score, WalkedKilometers;
        public DateTime Registered;
    }

    public class Picture
    {
        public int Id, Line;
        public byte[] Bytes;
    }

    public class BackendServer : IDisposable
    {
        static readonly string[] Teams = { "Blue", "Red" };

        public readonly List<Line> Lines = new List<Line>();
        public readonly List<Picture> Pictures = new List<Picture>();
        public readonly Dictionary<int, int> ScanCounts = new Dictionary<int, int>();
        // (journey line, waypoint, answer) in the order received.
        public readonly List<(int Line, int Waypoint, int Answer)> Answers = new List<(int, int, int)>();
        public string Url { get; private set; }

        HttpListener listener;

        public static BackendServer Start(int port = 0)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port;
                if (p == 0)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    p = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 10) { l.Close(); continue; }
                var server = new BackendServer { listener = l, Url = "127.0.0.1:" + p + "/api/" };
                server.Serve();
                return server;
            }
        }

        public void Dispose() => listener.Close();

        async void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try
                {
                    lock (this) Handle(ctx);
                }
                catch (Exception e) { Reply(ctx, 500, new { error = e.Message }); }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            string route = path.StartsWith("/api/") ? path.Substring(5) : path;
            bool post = ctx.Request.HttpMethod == "POST";
            var form = post ? ReadForm(ctx.Request) : new Dictionary<string, byte[]>();
            string Field(string name) => form.TryGetValue(name, out var v) ? Encoding.UTF8.GetString(v) : "";
            Match m;

            if (post && route == "visitors/register")
            {
                string name = Field("name");
                if (Lines.Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    Reply(ctx, 409, new { error = "name already taken" });
                    return;
                }
                int n = Lines.Count + 1;
                var line = new Line
                {
                    Id = 100 + n, VisitorId = n, Name = name, Email = Field("email"), EmailCanBeUsed = Field("email_can_be_used") == "1",
                    TeamId = (n - 1) % Teams.Length + 1, Team = Teams[(n - 1) % Teams.Length],
                    Registered = DateTime.Now
                };
                Lines.Add(line);
                Reply(ctx, 200, new { id = line.VisitorId, registration_date = line.Registered, journey_line = new { id = line.Id, team = TeamOf(line) } });
            }
            else if ((m = Regex.Match(route, @"^journeys/lines/(\d+)/(\w+)$")).Success)
            {
                var line = Lines.FirstOrDefault(x => x.Id == int.Parse(m.Groups[1].Value));
                string action = m.Groups[2].Value;
                if (line == null)
                    Reply(ctx, 404, new { error = "unknown journey line" });
                else if (post && action == "update_score_level")
                {
                    line.Score = float.Parse(Field("score"), CultureInfo.InvariantCulture);
                    Reply(ctx, 200, new { score = line.Score });
                }
                else if (post && action == "update_finished")
                {
                    line.Finished = Field("finished") == "1";
                    Reply(ctx, 200, new { finished = line.Finished });
                }
                else if (action == "update_step_variable")
                    Reply(ctx, 200, new { current_game_time = (int)(DateTime.Now - line.Registered).TotalMinutes, walked_kilometers = line.WalkedKilometers });
                else if (action == "get_scores")
                    Reply(ctx, 200, Lines.OrderByDescending(x => x.Score).Select(x => new { id = x.VisitorId, name = x.Name, score = x.Score, team = TeamOf(x) }));
                else
                    Reply(ctx, 404, new { error = "unknown route" });
            }
            else if (post && (m = Regex.Match(route, @"^questions/(\d+)$")).Success)
            {
                int waypoint = int.Parse(m.Groups[1].Value), answer = int.Parse(Field("answer"));
                Answers.Add((int.Parse(Field("journey_line")), waypoint, answer));
                Reply(ctx, 200, new { waypoint, answer });
            }
            else if (post && (m = Regex.Match(route, @"^waypoints/upgrade_scan_count/(\d+)$")).Success)
            {
                int waypoint = int.Parse(m.Groups[1].Value);
                ScanCounts[waypoint] = ScanCounts.GetValueOrDefault(waypoint) + 1;
                Reply(ctx, 200, new { scan_count = ScanCounts[waypoint] });
            }
            else if (post && route == "pictures/upload" && form.ContainsKey("picture"))
            {
                var picture = new Picture { Id = Pictures.Count + 1, Line = int.Parse(Field("journey_line")), Bytes = form["picture"] };
                Pictures.Add(picture);
                Reply(ctx, 200, new { id = picture.Id, url = PictureUrl(picture) });
            }
            else if ((m = Regex.Match(route, @"^pictures/journeyline/(\d+)$")).Success)
                Reply(ctx, 200, Pictures.Where(x => x.Line == int.Parse(m.Groups[1].Value)).Select(PictureUrl));
            else if ((m = Regex.Match(route, @"^pictures/files/(\d+)\.jpg$")).Success && int.Parse(m.Groups[1].Value) <= Pictures.Count)
                Send(ctx, 200, "image/jpeg", Pictures[int.Parse(m.Groups[1].Value) - 1].Bytes);
            else
                Reply(ctx, 404, new { error = "unknown route" });
        }

        static object TeamOf(Line line) => new { id = line.TeamId, name = line.Team };

        string PictureUrl(Picture picture) => Url + "pictures/files/" + picture.Id + ".jpg";

        static void Reply(HttpListenerContext ctx, int status, object body) =>
            Send(ctx, status, "application/json", JsonSerializer.SerializeToUtf8Bytes(body));

        static void Send(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        // Urlencoded or multipart fields, by name.
        static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, byte[]>();
            var ms = new MemoryStream();
            request.InputStream.CopyTo(ms);
            byte[] body = ms.ToArray();
            var boundary = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)");
            if (!boundary.Success)
            {
                var query = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                foreach (string key in query.AllKeys)
                    if (key != null) form[key] = Encoding.UTF8.GetBytes(query[key]);
                return form;
            }
            byte[] separator = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
            byte[] blank = Encoding.ASCII.GetBytes("\r\n\r\n");
            int at = IndexOf(body, separator, 0);
            while (at >= 0)
            {
                int next = IndexOf(body, separator, at + separator.Length);
                int head = IndexOf(body, blank, at);
                if (next < 0 || head < 0 || head > next) break;
                string headers = Encoding.UTF8.GetString(body, at, head - at);
                var name = Regex.Match(headers, "(?<!file)name=\"([^\"]*)\"");
                if (name.Success)
                    form[name.Groups[1].Value] = body[(head + 4)..(next - 2)];
                at = next;
            }
            return form;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
                if (data.AsSpan(i, pattern.Length).SequenceEqual(pattern)) return i;
            return -1;
        }
    }
}
