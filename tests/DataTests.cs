/*
 * Tests the game's data layer against the loopback server and simulated frames that GameTest sets
 * up. DataTest adds shared helpers: listener methods that record each callback as a short string
 * in Heard, Run to launch a request and pump frames until it completes, ClosedUrl for an
 * unreachable endpoint, and Form for post bodies. Each test class drives one manager or model
 * through its public calls, often resets the singleton and loads it again from disk to check what
 * was saved, and compares the server's recorded lines, pictures, scan counts and answers with what
 * the game sent. GameTest clears the data folder and server lists before each test, so indexes
 * like Server.Lines[0] always refer to rows made in the same test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Backend;
using PolyToolkit;
using PolyToolkitInternal.api_clients.poly_client;
using Seltedex.StepCounter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Shared by the data tests: listeners that note what they hear, request and form helpers.</summary>
public abstract class DataTest : GameTest, OnVisitorChangeListener, OnEventChangeListener
{
    /// <summary>
    /// Callbacks are appended in arrival order and tests compare the whole list, so an extra or
    /// reordered callback fails them; GameStatusChanged(1) records "game1" and
    /// OnUpdatedActivationCode(true) records "codeTrue".
    /// </summary>
    protected readonly List<string> Heard = new List<string>();
    public void OnRegistrationCompleted(int status) => Heard.Add("reg" + status);
    public void OnUpdatedActivationCode(bool ok) => Heard.Add("code" + ok);
    public void GameStatusChanged(int status) => Heard.Add("game" + status);

    protected static APIRequest Run(APIRequest r)
    {
        bool done = false;
        // Subscribing before Launch means a completion raised during Launch itself is still
        // caught; RunUntil then pumps at most 300 frames and fails if the request never completes.
        r.OnCompleted += _ => done = true;
        r.Launch();
        RunUntil(() => done);
        return r;
    }

    protected static string ClosedUrl()
    {
        // Port 0 lets the OS pick a free port; the listener is stopped at once, so requests sent
        // there find nothing listening and the tests expect response code 0.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        // Returned without a scheme, in the same form as Server.Url, because API_URL_PROTOCOL is
        // prepended to it.
        return "127.0.0.1:" + port + "/api/";
    }

    /// <summary>
    /// Arguments alternate field name and value, so Form("journey_line", "3", "answer", "9") adds
    /// two fields; an odd count throws IndexOutOfRangeException on the last name.
    /// </summary>
    protected static WWWForm Form(params string[] fieldsAndValues)
    {
        var f = new WWWForm();
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
            f.AddField(fieldsAndValues[i], fieldsAndValues[i + 1]);
        return f;
    }
}

public class DataVisitorTests : DataTest
{
    void Submit(string name)
    {
        // Waits for any new callback rather than for an id as GameTest.Register does, since a
        // refused or failed registration never receives one.
        int n = Heard.Count;
        VisitorManager.GetInstance().Register(new Visitor { Name = name });
        RunUntil(() => Heard.Count > n);
    }

    [Fact] // Register keeps ids, journey line, team and date across a reload; taken name and no server reported
    public void RegisterSavesAndReportsOutcome()
    {
        VisitorManager.GetInstance().AddVisitorListener(this);
        Register("Ann");
        Line line = Server.Lines.Single();
        VisitorManager.Reset();
        VisitorManager.GetInstance().LoadVisitor();
        Visitor back = VisitorManager.GetInstance().CurrentVisitor;
        Assert.Equal((line.VisitorId, line.Id, "Blue", "Ann@example.org"), (back.Id, back.VisitorData.Id, back.VisitorData.Team.Name, back.Email));
        Assert.Equal(line.Registered, back.RegistrationDate, TimeSpan.FromSeconds(1));
        // The listener added at the start belonged to the manager from before Reset, so it is
        // added again to the instance now in use.
        VisitorManager.GetInstance().AddVisitorListener(this);
        // "ANN" differs from "Ann" only in case; the test expects reg3 for it, then reg1 when the
        // server cannot be reached.
        Submit("ANN");
        string url = AppConstants.API_URL;
        // The finally restores the static URL so later tests in the run still reach the server.
        try { AppConstants.API_URL = ClosedUrl(); Submit("Bob"); }
        finally { AppConstants.API_URL = url; }
        Assert.Equal(new[] { "reg0", "reg3", "reg1" }, Heard);
        // A single row proves neither refused attempt created a line on the server.
        Assert.Single(Server.Lines);
    }

    [Fact] // Picture URLs from the server kept once; activation code told; clean drops the saved visitor
    public void PicturesActivationAndClean()
    {
        Register();
        VisitorManager vm = VisitorManager.GetInstance();
        vm.AddVisitorListener(this);
        APIManager.GetInstance().UploadImage(new byte[] { 1, 2 });
        RunUntil(() => Server.Pictures.Count == 1);
        APIManager.GetInstance().GetPictures();
        // Fetching twice checks that a repeated response does not add the same URL again.
        APIManager.GetInstance().GetPictures();
        RunUntil(() => vm.GetPicturesCount() > 0);
        // One more frame lets the second GetPictures response be applied before the single-entry
        // assertion.
        StandIn.Frame();
        Assert.Equal(new[] { Server.Url + "pictures/files/1.jpg" }, vm.PicturesUrl);
        vm.CommitUpdateCode(true);
        Assert.True(vm.Activated);
        Assert.Equal(new[] { "codeTrue" }, Heard);
        vm.CleanAllData();
        // Reset then load reads only what is on disk, so the null visitor shows CleanAllData
        // removed the saved file, not just the in-memory copy.
        VisitorManager.Reset();
        VisitorManager.GetInstance().LoadVisitor();
        Assert.Null(VisitorManager.GetInstance().CurrentVisitor);
    }

    [Fact] // AddScore sends and saves the score, nothing once the game is finished (bubble's Start not needed: off)
    public void AddScoreSentAndSavedUntilFinished()
    {
        Visitor v = Register();
        Make<ScoreUIManager>("Bubble-Score", null, ("Animation", Make<EasyTween>("Tween"))).enabled = false;
        Make<ScoreEffectManager>("Effect", null, ("Text", Make<Text>("Plus")));
        VisitorManager.GetInstance().AddScore(500);
        RunUntil(() => Server.Lines[0].Score == 500);
        v.VisitorData.Finished = true;
        VisitorManager.GetInstance().AddScore(100);
        // Half a simulated second gives any request the finished visitor might still send time to
        // arrive; all three scores, in memory, on the server and in the file read by a fresh
        // JourneyLine, must stay 500.
        StandIn.Wait(0.5f);
        var saved = new JourneyLine();
        saved.Load();
        Assert.Equal((500f, 500f, 500f), (v.VisitorData.Score, Server.Lines[0].Score, saved.Score));
    }

    [Fact] // The ranking is rebuilt from the server, best first; a visitor's place, the size when absent
    public void RankingFromServer()
    {
        Visitor ann = Register("Ann"), bob = Register("Bob");
        VisitorManager vm = VisitorManager.GetInstance();
        // Scores are set directly on the server rows, so the ranking can only change by refreshing
        // from the server.
        Server.Lines[1].Score = 900;
        vm.RefreshRanking();
        RunUntil(() => vm.GetRankingSize() == 2);
        Server.Lines[0].Score = 1000;
        vm.RefreshRanking();
        // This waits on the order rather than the size, because the size is already 2 after the
        // first refresh.
        RunUntil(() => vm.Ranking[0].Name == "Ann");
        Assert.Equal(new[] { "Ann1000Blue", "Bob900Red" }, vm.Ranking.Select(x => x.Name + x.VisitorData.Score + x.VisitorData.Team.Name));
        // An unknown id (99) is expected to get the ranking size, 2, not -1.
        Assert.Equal((0, 1, 2), (vm.GetVisitorPosition(ann), vm.GetVisitorPosition(bob), vm.GetVisitorPosition(new Visitor { Id = 99 })));
    }
}

/// <summary>
/// A serializable type the waypoint loader does not expect; OnDeserialized sets Made only if
/// BinaryFormatter actually builds an instance, so a false Made shows the file was refused before
/// any object was made.
/// </summary>
[Serializable]
public class Foreign
{
    public static bool Made;
    [OnDeserialized] void Done(StreamingContext c) => Made = true;
}

public class DataWaypointTests : DataTest
{
    static WaypointManager Reload()
    {
        // Dropping the singleton makes the next instance load from the file alone, so the results
        // reflect only what was saved.
        WaypointManager.Reset();
        WaypointManager.GetInstance().LoadWaypoints();
        return WaypointManager.GetInstance();
    }

    [Fact] // Waypoints and their medias saved and loaded; a file holding a foreign type is refused unbuilt and dropped
    public void WaypointsSavedLoadedForeignRefused()
    {
        AddWaypoint(2);
        var media = new Media();
        media.SetWebPath("h.org/a.png");
        AddWaypoint(1, "Gate").Content.AddContentMedia(media);
        WaypointManager.GetInstance().CommitChanges();
        WaypointManager wm = Reload();
        // Waypoint 2 was added first, yet "Gate" (number 1) is expected first after the reload.
        Assert.Equal(new[] { "Gate", "Point 2" }, wm.GetAllWaypoint().Select(w => w.Content.Name));
        Assert.Equal(media.Id, wm.GetByRemoteMediaPath("h.org/a.png").Id);
        using (FileStream f = File.Create(AppConstants.ENTITY_WAYPOINT_FILE))
            new BinaryFormatter().Serialize(f, new Foreign());
        Assert.Equal(0, Reload().GetWaypointCount());
        Assert.False(Foreign.Made);
        Assert.False(File.Exists(AppConstants.ENTITY_WAYPOINT_FILE));
    }

    [Fact] // Unlock saved (last unlocked found by number on reload), scans and answers reach the server, in-sequence rule, game finished when all unlocked
    public void UnlockInSequenceFinishesEvent()
    {
        Visitor v = Register();
        for (int i = 3; i >= 1; i--) AddWaypoint(i); // out of order: the reload walks them by number
        WaypointManager wm = WaypointManager.GetInstance();
        EventManager.GetInstance().AddEventListener(this);
        // At the start only waypoint 1 is the next one in sequence.
        Assert.Equal((true, false), (wm.IsWaypointInSequence(1), wm.IsWaypointInSequence(2)));
        Assert.True(wm.UnlockWaypoint(1));
        Assert.False(wm.UnlockWaypoint(9));
        wm = Reload();
        Assert.Equal((1, true, false), (wm.GetUnlockedWaypointCount(), wm.IsWaypointInSequence(2), wm.IsWaypointInSequence(3)));
        wm.UnlockWaypoint(2);
        // No game status is heard while one waypoint is still locked.
        Assert.Empty(Heard);
        wm.UnlockWaypoint(3);
        // Waypoint 2 has id 102 (100 + number), so the server is expected to record the answer as
        // (line id, 102, 4).
        wm.UpdateQuestion(wm.Get(2), new Answer { Number = 4 });
        RunUntil(() => Server.Lines[0].Finished && Server.ScanCounts.Count == 3 && Server.Answers.Count == 1);
        Assert.Equal(new[] { "game1" }, Heard);
        Assert.Equal((v.VisitorData.Id, 102, 4), Server.Answers[0]);
        var saved = new JourneyLine();
        saved.Load();
        Assert.True(saved.Finished);
    }

    [Fact] // The event is saved and loaded; listeners hear NOT_AVAILABLE with none, then LOADED, until removed
    public void EventSavedLoadedAndTold()
    {
        EventManager em = EventManager.GetInstance();
        em.AddEventListener(this);
        // With nothing saved yet, this load is expected to report game-1.
        em.LoadEvent();
        em.CurrentEvent = new Event { Name = "Fest", ScoreType = AppConstants.EVENT_SCORE_TYPE_LEAF, MapImage = new Media { Name = "map" } };
        em.CommitChanges();
        EventManager.Reset();
        em = EventManager.GetInstance();
        em.AddEventListener(this);
        em.LoadEvent();
        Assert.Equal(("Fest", 3, "map"), (em.CurrentEvent.Name, em.CurrentEvent.ScoreType, em.CurrentEvent.MapImage.Name));
        em.RemoveEventListener(this);
        // After RemoveEventListener this load must add nothing to Heard, which keeps only the two
        // earlier entries.
        em.LoadEvent();
        Assert.Equal(new[] { "game-1", "game0" }, Heard);
    }

    public class ReadyProbe : MonoBehaviour
    {
        public string Seen;
        /// <summary>
        /// Subscribing in Start means Seen stays null until OnDataReady fires; ?. turns a missing
        /// event or visitor into an empty part, so a full load gives "1FestAnn".
        /// </summary>
        void Start() => EventStarter.GetInstance().OnDataReady += () => Seen = WaypointManager.GetInstance().GetWaypointCount()
            + EventManager.GetInstance().CurrentEvent?.Name + VisitorManager.GetInstance().CurrentVisitor?.Name;
    }

    [Fact] // EventStarter loads waypoints, event and visitor, then raises OnDataReady for Start's subscribers, a frame later
    public void StarterRaisesDataReadyAfterLoads()
    {
        Register("Ann");
        AddWaypoint(1);
        EventManager.GetInstance().CurrentEvent = new Event { Name = "Fest" };
        EventManager.GetInstance().CommitChanges();
        VisitorManager.Reset();
        WaypointManager.Reset();
        // All three singletons are reset so EventStarter has to load everything from disk.
        EventManager.Reset();
        Make<EventStarter>("Starter");
        ReadyProbe probe = Make<ReadyProbe>("Menu");
        StandIn.Frame();
        // The first frame runs both Starts; because the event comes a frame later, the probe's
        // subscription catches it whichever Start runs first.
        Assert.Null(probe.Seen);
        StandIn.Frame();
        Assert.Equal("1FestAnn", probe.Seen);
    }
}

public class DataApiTests : DataTest
{
    [Fact] // POST form, GET bytes and text over the server, progress, HTTP and network errors
    public void RequestsFormBytesTextAndErrors()
    {
        APIRequest post = APIRequest.PostRequest(AppConstants.API_URL + "visitors/register", Form("name", "Ann"));
        // Progress reads -1 before launch and 1 after completion.
        Assert.Equal(-1f, post.GetProgress());
        Run(post);
        Assert.Equal((200L, false, 1f, "Ann"), (post.ResponseCode, post.IsError, post.GetProgress(), Server.Lines[0].Name));
        Assert.Contains("\"journey_line\"", post.Text);
        Server.Pictures.Add(new Picture { Id = 1, Line = 101, Bytes = new byte[] { 7, 8 } });
        Assert.Equal(new byte[] { 7, 8 }, Run(APIRequest.GetBytesRequest(Server.Url + "pictures/files/1.jpg")).Bytes);
        Assert.Contains("pictures/files/1.jpg", Run(APIRequest.GetRequest(Server.Url + "pictures/journeyline/101")).Text);
        APIRequest missing = Run(APIRequest.GetRequest(Server.Url + "nowhere"));
        Assert.Equal((true, 404L), (missing.IsError, missing.ResponseCode));
        Assert.Contains("unknown route", missing.Text);
        APIRequest down = Run(APIRequest.GetRequest(ClosedUrl()));
        // A connection that never reaches a server reports code 0 rather than an HTTP status.
        Assert.Equal((true, 0L), (down.IsError, down.ResponseCode));
        Assert.True(Run(APIRequest.GetAudioRequest(Server.Url + "nowhere.wav")).IsError);
    }

    static byte[] Wav(int rate, int samples)
    {
        var m = new MemoryStream();
        var w = new BinaryWriter(m);
        // Writes a 44-byte header for 16-bit mono PCM: the RIFF size is 36 plus the data bytes,
        // the byte rate is rate × 2, the block align is 2; u8 literals are written as raw bytes
        // with no length prefix.
        w.Write("RIFF"u8); w.Write(36 + samples * 2); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
        w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16); w.Write("data"u8); w.Write(samples * 2);
        // Silent samples; Wav(8000, 4000) holds 8000 data bytes, which play for 4000 / 8000 = 0.5
        // s, as checked below.
        w.Write(new byte[samples * 2]);
        return m.ToArray();
    }

    [Fact] // API_URL_PROTOCOL goes before a scheme-less url: GET, texture, audio (file://), POST (the server)
    public void ProtocolReachesTheWire()
    {
        string png = Path.Combine(StandIn.PersistentDataPath, "a.png"), wav = Path.Combine(StandIn.PersistentDataPath, "a.wav");
        File.WriteAllBytes(png, new Texture2D(3, 2).EncodeToPNG());
        File.WriteAllBytes(wav, Wav(8000, 4000));
        try
        {
            AppConstants.API_URL_PROTOCOL = "file://";
            Assert.Equal(File.ReadAllBytes(png), Run(APIRequest.GetBytesRequest(png)).Bytes);
            Assert.Equal(3, Run(APIRequest.GetTextureRequest(png)).Texture.width);
            Assert.Equal(0.5f, Run(APIRequest.GetAudioRequest(wav)).Audio.length);
            // With the server address as part of the protocol, a bare relative route such as
            // "waypoints/upgrade_scan_count/8" reaches the server.
            AppConstants.API_URL_PROTOCOL = "http://" + Server.Url;
            Run(APIRequest.PostRequest("waypoints/upgrade_scan_count/8", Form("journey_line", "0")));
            Assert.Equal(1, Server.ScanCounts[8]);
        }
        finally { AppConstants.API_URL_PROTOCOL = "http://"; }
    }

    [Fact] // A POST replayed from its RequestData reaches the server again, with its fields
    public void ReplayFromRequestData()
    {
        APIRequest first = Run(APIRequest.PostRequest(AppConstants.API_URL + "questions/7", Form("journey_line", "3", "answer", "9")));
        var again = new APIRequest();
        again.LoadFromData(first.Data);
        Assert.False(Run(again).IsError);
        Assert.Equal(new[] { (3, 7, 9), (3, 7, 9) }, Server.Answers);
    }
}

public class DataModelTests : DataTest
{
    /// <summary>
    /// The 0.05 tolerance absorbs float error from the radian-to-degree conversions.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.05f;

    [Fact] // Media typed by web path, local path, 3D infos parsed (bad JSON false), three.js Euler, GIF decoded
    public void MediaTypingInfosEulerGif()
    {
        Assert.Equal(new[] { ArMediaType.MODEL, ArMediaType.IMAGE, ArMediaType.IMAGE_GIF, ArMediaType.POLY, ArMediaType.UNKNOWN },
            new[] { "h.org/v.2/chair.OBJ", "pic.JPG", "anim.gif", "poly://abc", "doc.pdf" }.Select(p => { var m = new Media(); m.SetWebPath(p); return m.GetArType(); }));
        var media = new Media { Path = "/d/x" };
        media.SetWebPath("h.org/a.b/pic.png");
        // The extension comes from the web path's file name, not from the "a.b" folder, so "/d/x"
        // becomes "/d/x.png".
        Assert.Equal("/d/x.png", media.GetLocalPath());
        var info = new Media3DInfos();
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // With a culture that uses a decimal comma, parsing "2.5" correctly shows the parser does
        // not depend on the current culture; the finally restores it.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR"); // a decimal comma
        try { Assert.True(info.ParseJSON("{\"modelInfo\":{\"name\":\"Chair\",\"position\":{\"x\":1,\"y\":2,\"z\":3},\"markerInfo\":1,\"infiniteRotation\":{\"axe\":\"Y\",\"speed\":\"2.5\"}}}")); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Equal(("Chair", MarkerPositionType.WALL, 2.5f, 1f), (info.Name, info.Type, info.SpeedRotation, info.Scale.x));
        Assert.True(Near(new Vector3(1, 2, 3), info.Position.ToVector3()) && Near(Vector3.up, info.AxisRotation.ToVector3()) && info.InfiniteRotation);
        // Truncated JSON must return false instead of throwing.
        Assert.False(new Media3DInfos().ParseJSON("{\"modelInfo\":"));
        Assert.True(Near(new Vector3(90, 0, 0), Media3DInfos.ConvertThreejsEulerToUnity(new Vector3(Mathf.PI / 2, 0, 0))));
        // π/2 about x gives 90°, but π/2 about y gives 270°, the same angle as -90°, so the y turn
        // changes sign.
        Assert.True(Near(new Vector3(0, 270, 0), Media3DInfos.ConvertThreejsEulerToUnity(new Vector3(0, Mathf.PI / 2, 0))));
        var gif = new MediaGIF();
        gif.DecodeGIF(Convert.FromBase64String("R0lGODlhAgABAIAAAAAAAP///yH5BAAKAAAALAAAAAACAAEAAAICRAoAIfkEAAoAAAAsAAAAAAIAAQAAAgIMCgA7"));
        Assert.Equal((2, 1, 2), (gif.UniGif.width, gif.UniGif.height, gif.UniGif.Frames.Count));
        gif.Clean();
        StandIn.Frame();
        // Checked with == rather than Assert.Null, after a frame, so an engine object that
        // compares equal to null once destroyed also passes.
        Assert.True(gif.GifHandler == null);
    }

    [Fact] // TinyXmlReader tags and contents, question answers, beacon key, position distance
    public void XmlQuestionBeaconPosition()
    {
        var xml = new TinyXmlReader("<a k='1'> hi <b>t</b></a>");
        var seen = new List<string>();
        while (xml.Read("a")) seen.Add((xml.isOpeningTag ? "" : "/") + xml.tagName + ":" + xml.content);
        Assert.Equal(new[] { "a:hi", "b:t", "/b:t" }, seen);
        Assert.False(xml.Read());
        var q = new Question();
        q.AddAnswer(new Answer { Id = 5 });
        q.AddAnswer(new Answer { Id = 9, IsCorrect = true });
        Assert.Null(q.GetCheckedAnswer());
        q.AnswerQuestion(9);
        Assert.Same(q.GetAnswerWithIndex(1), q.GetCheckedAnswer());
        // Answering with an id that no answer has throws instead of being ignored.
        Assert.Throws<InvalidOperationException>(() => q.AnswerQuestion(7));
        // Without a DeviceId the key is the Uuid joined to the Minor value; with one, the DeviceId
        // alone.
        Assert.Equal(("abc-7", "dev"), (new Beacon { Uuid = "abc", Major = 3, Minor = 7 }.GetKey(), new Beacon { Uuid = "abc", DeviceId = "dev" }.GetKey()));
        // dx 3 and dy 4 give √(9 + 16) = 5; the third argument leaves this result unchanged.
        Assert.Equal(5f, Position.Distance(new Position(1, 1, 100), new Position(4, 5)));
    }

    [Fact] // Plugin messages reach the step and error listeners; negative steps read 0, empty errors dropped
    public void StepCounterMessages()
    {
        var counter = Make<StepCounterUnity>("Steps");
        var got = new List<string>();
        counter.StepListener += n => got.Add("s" + n);
        counter.OnErrorStep += e => got.Add("e" + e);
        foreach (var (message, value) in new[] { ("OnNewStep", "12"), ("OnNewStep", ""), ("OnNewStep", "-3"), ("OnError", ""), ("OnError", "x") })
            counter.SendMessage(message, value);
        // An empty step message repeats the last count (s12 twice), a negative one reads 0, and an
        // empty error is dropped.
        Assert.Equal(new[] { "s12", "s12", "s0", "ex" }, got);
    }

    /// <summary>
    /// Runs the background half and then the main-thread half on the calling thread, in the order a
    /// worker would.
    /// </summary>
    static void Work(PolyToolkitInternal.BackgroundWork w) { w.BackgroundWork(); w.PostWork(); }

    [Fact] // Poly list and asset responses parsed through the background works; an error response is not ok
    public void PolyResponsesParsed()
    {
        const string asset = "{\"name\":\"assets/c1\",\"displayName\":\"Chair\",\"formats\":[{\"formatType\":\"OBJ\",\"root\":{\"relativePath\":\"chair.obj\"}}]}";
        PolyListAssetsResult list = null;
        PolyAsset one = null;
        var ok = new List<bool>();
        Work(new ParseAssetsBackgroundWork("{\"assets\":[" + asset + "],\"totalSize\":1}", (s, r) => { ok.Add(s.ok); list = r; }));
        Work(new ParseAssetBackgroundWork(asset, (s, a) => { ok.Add(s.ok); one = a; }));
        Work(new ParseAssetsBackgroundWork("{\"error\":{\"message\":\"quota\"}}", (s, r) => ok.Add(s.ok)));
        // An error body is expected to give a status that is not ok rather than throwing.
        Assert.Equal(new[] { true, true, false }, ok);
        Assert.Equal("Chair", list.assets.Single().displayName);
        Assert.Equal("chair.obj", one.GetFormatIfExists(PolyFormatType.OBJ).root.relativePath);
    }
}
