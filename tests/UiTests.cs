/*
 * Builds the game's menus, waypoint pages, AR loaders and scroll lists from small object trees,
 * then checks them through visible text, colours, files and what the server stub records. Helpers
 * create objects (Go, Txt, Img, Tw, Spr), media files under the persistent data path (Med, Png,
 * Wav, Poly), questions (Q), and shared setups: Starter for the event, Bubble for the score
 * bubble, and Page, QuestionPage and Pages for the waypoint page flow. Ready commits the waypoints
 * and waits a tenth of a second before the assertions start. Show, Hex, On and Dots turn the
 * resulting UI into strings for comparison, and the dots and shown fields carry objects from a
 * setup helper to the test that uses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PolyToolkit;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;
using Status = Vuforia.TrackableBehaviour.Status;

/// <summary>The menus, waypoint pages, AR content and lists in small scenes.</summary>
public class UiTests : GameTest
{
    /// <summary>
    /// Raw GIF file bytes, written to disk as the spin media in the AR test.
    /// </summary>
    static readonly byte[] Gif = { 71, 73, 70, 56, 57, 97, 44, 1, 200, 0, 128, 0, 0, 0, 0, 0, 255, 255, 255, 44, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 68, 1, 0, 59 };
    /// <summary>
    /// Set by Pages and read by Dots, so it holds the page dots of the most recent Pages call.
    /// </summary>
    GameObject[] dots;
    /// <summary>
    /// Set by Bubble: the bubble's animated part, which the score tests check for visibility.
    /// </summary>
    GameObject shown;

    /// <summary>
    /// Creates a plain GameObject, parents it when p is given, and sets its active state; passing
    /// false keeps it hidden until the code under test activates it.
    /// </summary>
    static GameObject Go(string n, GameObject p = null, bool on = true)
    {
        var g = new GameObject(n);
        if (p != null) g.transform.SetParent(p.transform);
        g.SetActive(on);
        return g;
    }
    static Text Txt(GameObject p, string n = "T") => Make<Text>(n, p);
    static Image Img(GameObject p, string n = "I") => Make<Image>(n, p);
    static EasyTween Tw(GameObject g) => g.AddComponent<EasyTween>();
    static Sprite Spr(string n)
    {
        var s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        s.name = n;
        return s;
    }
    /// <summary>
    /// Reads every Graphic under c in hierarchy order, the text of a Text or the sprite name of an
    /// Image, drops the empty ones and joins the rest with spaces; GetComponentsInChildren without
    /// includeInactive leaves out graphics on inactive objects, so hidden UI is not read.
    /// </summary>
    static string Show(Component c) => string.Join(" ", c.GetComponentsInChildren<Graphic>()
        .Select(g => g is Text t ? t.text : (g as Image).sprite?.name).Where(s => !string.IsNullOrEmpty(s)));
    /// <summary>
    /// Formats a graphic's colour as lowercase #rrggbb, rounding each channel times 255; for
    /// example a channel of 0.5 gives 127.5, which rounds to even as 128, hex 80.
    /// </summary>
    static string Hex(Graphic g) => "#" + string.Concat(new[] { g.color.r, g.color.g, g.color.b }.Select(v => ((int)Math.Round(v * 255)).ToString("x2")));
    static bool On(string text) => StandIn.Screen().Contains(text);

    /// <summary>
    /// Encodes a w by h PNG filled with one colour.
    /// </summary>
    static byte[] Png(int w, int h, Color c)
    {
        var t = new Texture2D(w, h);
        t.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
        return t.EncodeToPNG();
    }
    /// <summary>
    /// Writes data to name plus ext under the persistent data path, but Path stores the name
    /// without the extension; both the file on disk and the web path carry it.
    /// </summary>
    static Media Med(string name, int type, string ext, byte[] data)
    {
        string path = Path.Combine(StandIn.PersistentDataPath, name);
        File.WriteAllBytes(path + ext, data);
        var m = new Media { Name = name, Type = type, Path = path };
        m.SetWebPath("http://cdn/" + name + ext);
        return m;
    }
    /// <summary>
    /// Writes a PCM WAV of `seconds` bytes: one channel, 1 sample per second, 1 byte per second,
    /// block align 1, 8 bits. Each byte is therefore one second, and Wav(75) plays 75 s, which
    /// shows as 01:15. The RIFF size is 36 plus the data length.
    /// </summary>
    static byte[] Wav(int seconds)
    {
        var s = new MemoryStream();
        var w = new BinaryWriter(s);
        w.Write("RIFF"u8); w.Write(36 + seconds); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
        w.Write(1); w.Write(1); w.Write((short)1); w.Write((short)8); w.Write("data"u8); w.Write(seconds); w.Write(new byte[seconds]);
        return s.ToArray();
    }
    /// <summary>
    /// A 3D media given by a poly web path that turns without end at speed 20 about world up; the
    /// AR test uses its Id and marker Type to choose the light.
    /// </summary>
    static Media Poly(int id, MarkerPositionType type)
    {
        var m = new Media { ExtraInfo = new Media3DInfos { Id = id, Type = type, InfiniteRotation = true, SpeedRotation = 20, AxisRotation = new SerializableVector3(Vector3.up) } };
        m.SetWebPath("poly://chair");
        return m;
    }
    /// <summary>
    /// Answer ids are id * 10 plus their index, so Q(7, ...) gives 70 to the first answer and 71 to
    /// the second, whatever their display Number.
    /// </summary>
    static Question Q(int id, string text, string comment, params (string Text, bool Ok, int Number)[] answers)
    {
        var q = new Question { Id = id, Content = text, Comment = comment };
        foreach (var (t, ok, n) in answers)
            q.AddAnswer(new Answer { Id = id * 10 + q.Answers.Count, Content = t, IsCorrect = ok, Number = n });
        return q;
    }

    /// <summary>
    /// Creates the event starter and the colour provider, then commits an event scored in stars
    /// that has an optional map and logo.
    /// </summary>
    static void Starter(Media map = null, Media logo = null)
    {
        Make<EventStarter>("Starter");
        Make<ColoredUI>("Colored");
        EventManager.GetInstance().CurrentEvent = new Event { Name = "Fair", ScoreType = (int)ScoreType.STAR, MapImage = map, LogoImage = logo };
        EventManager.GetInstance().CommitChanges();
    }
    /// <summary>
    /// The bubble's own Type is COIN, yet the assertions expect the star sprite, the score type of
    /// the event set by Starter.
    /// </summary>
    void Bubble()
    {
        var s = Make<ScoreUIManager>("Bubble-Score", null, ("Type", ScoreType.COIN), ("ScoreInfos", new[] {
            new ScoreInfo { type = ScoreType.COIN, image = Spr("coin") }, new ScoreInfo { type = ScoreType.STAR, image = Spr("star") } }));
        Img(s.gameObject, "Image");
        Txt(s.gameObject, "Point");
        shown = Go("Shown", s.gameObject, false);
        Set(s, "Animation", Tw(shown));
        // The Fx text is where the "+ N" effect of AddScore appears.
        Set(Make<ScoreEffectManager>("Effect"), "Text", Txt(null, "Fx"));
    }
    /// <summary>
    /// Commits the waypoints, then waits 0.1 s so the managers receive their data before the
    /// assertions.
    /// </summary>
    static void Ready()
    {
        WaypointManager.GetInstance().CommitChanges();
        StandIn.Wait(0.1f);
    }

    /// <summary>
    /// Five dots start hidden, each with a hidden Lit child whose tween the paginator drives; the
    /// pages are handed to the manager in the order given.
    /// </summary>
    WayPointUIManager Pages(params WayPointBehaviour[] list)
    {
        dots = Enumerable.Range(0, 5).Select(i => Go("Dot" + i, null, false)).ToArray();
        var pag = Make<PaginatorWayPointBehaviour>("Dots", null, ("GameObjects", dots), ("Animations", dots.Select(d => Tw(Go("Lit", d, false))).ToArray()));
        return Make<WayPointUIManager>("Pages", null, ("ListInstance", list), ("Paginator", pag));
    }
    /// <summary>
    /// Each dot becomes "-" when it is inactive, "O" when it is active with its Lit child shown,
    /// and "o" when it is active but unlit; for example Oooo- means four pages with the first one
    /// current.
    /// </summary>
    string Dots() => string.Concat(dots.Select(d => !d.activeSelf ? "-" : d.transform.GetChild(0).gameObject.activeSelf ? "O" : "o"));
    /// <summary>
    /// Advances the page, waits out its 0.5 s transition, and returns the dot state.
    /// </summary>
    string Next(WayPointBehaviour page)
    {
        page.GoNext();
        StandIn.Wait(0.5f);
        return Dots();
    }
    static WayPointBehaviour Page(WayPointType type)
    {
        // The empty Answers array gives non-question pages an answer list with no entries.
        var p = Make<WayPointBehaviour>(type + "Page", null, ("Type", type), ("Answers", new Checkbox[0]));
        GameObject g = p.gameObject;
        Set(p, "Animation", Tw(g));
        Set(p, "Title", Txt(g, "Title"));
        Set(p, "TextField", Txt(g, "Text"));
        Set(p, "Next", Txt(g, "Next").gameObject);
        // The page starts inactive, and showing it is left to the page manager.
        g.SetActive(false);
        return p;
    }

    /// <summary>
    /// Four checkbox buttons, each with a label, a coloured image and a tick; a question with more
    /// answers than that leaves the extra ones without a box.
    /// </summary>
    static WayPointBehaviour QuestionPage(out Checkbox[] box)
    {
        WayPointBehaviour q = Page(WayPointType.QUESTION);
        Set(q, "Question", Txt(q.gameObject, "Q"));
        box = Enumerable.Range(0, 4).Select(i =>
        {
            Checkbox b = Make<Button>("Box" + i, q.gameObject).gameObject.AddComponent<Checkbox>();
            Set(b, "Label", Txt(b.gameObject));
            Set(b, "Colored", new Graphic[] { Img(b.gameObject) });
            Set(b, "CheckMark", Go("Tick", b.gameObject));
            return b;
        }).ToArray();
        Set(q, "Answers", box);
        return q;
    }

    /// <summary>The event's logo and score, AddScore's "+ 500" and refresh, auto-hide restarted by a new score.</summary>
    [Fact]
    public void ScoreBubbleShowsLogoScoreEffectAndHides()
    {
        Register();
        Starter();
        Bubble();
        Ready();
        // Before any score the bubble reads the star and 0, and its animated part is hidden.
        Assert.True(On("[image star]\n0") && !shown.activeSelf);
        VisitorManager.GetInstance().AddScore(500);
        StandIn.Wait(0.3f);
        // Within 0.3 s of AddScore(500) the bubble shows the new total and the "+ 500" effect.
        Assert.True(shown.activeSelf && On("[image star]\n500") && On("+ 500"));
        StandIn.Wait(3);
        // A second score at 3 s restarts the auto-hide: 3 s later, 6 s after the first score, the
        // bubble still shows 600 and the "+ 100" effect is already gone.
        VisitorManager.GetInstance().AddScore(100);
        StandIn.Wait(3);
        Assert.True(shown.activeSelf && On("[image star]\n600") && !On("+ 100"));
        // 2.5 s more, 5.5 s after the second score, and the bubble hides.
        StandIn.Wait(2.5f);
        Assert.False(shown.activeSelf);
        Assert.Empty(StandIn.Errors);
    }

    /// <summary>Data ready before any visitor: the bubble waits, then shows the visitor's points.</summary>
    [Fact]
    public void ScoreBubbleWaitsForAVisitor()
    {
        Starter();
        Bubble();
        Ready();
        // The visitor is registered after the data is ready, so the bubble has to pick up a
        // visitor that arrives late.
        Register();
        VisitorManager.GetInstance().AddScore(500);
        StandIn.Wait(0.3f);
        Assert.True(On("[image star]\n500"));
        Assert.Empty(StandIn.Errors);
    }

    /// <summary>The visitor's texts, then reopening asks the server for step data and redraws.</summary>
    [Fact]
    public void ProfileShowsVisitorAndRedrawsOnReopen()
    {
        Visitor v = Register();
        v.VisitorData.Score = 1200;
        // Game time 125 is shown as 2 hours 5 minutes.
        v.VisitorData.CurrentGameTime = 125;
        AddWaypoint(1).IsUnlocked = true;
        // Waypoint 2 stays locked, so the count reads 1 marker found.
        AddWaypoint(2);
        Starter();
        Bubble();
        var pm = Make<ProfileMenuUIManager>("Profile");
        foreach (string f in new[] { "PlayerName", "TeamName", "EmailName", "RegisterDate", "DistanceWalked", "Score", "Datas" })
            Set(pm, f, Txt(pm.gameObject));
        Set(pm, "ScoreImage", Img(pm.gameObject));
        Ready();
        string head = $"Ann Blue Ann@example.org Registered on {v.RegistrationDate:yyyy-MM-dd} ";
        Assert.Equal(head + "0 kilometers walked 1200 1 marker found\nPlaying time: 2 hours 5 minutes\n star", Show(pm));
        // The server's walked value of 2600 is shown as 3 kilometers after the reopen.
        lock (Server) Server.Lines[0].WalkedKilometers = 2600;
        pm.gameObject.SetActive(false);
        // Turning the panel off and on again is what makes it fetch and redraw.
        pm.gameObject.SetActive(true);
        RunUntil(() => Show(pm).Contains("3 kilometers"));
        // After the redraw the playing time reads 0 minute.
        Assert.Equal(head + "3 kilometers walked 1200 1 marker found\nPlaying time: 0 minute\n star", Show(pm));
    }

    /// <summary>Rows by number, locked "?", a clue's notification, a found marker's pages, "no result" when empty.</summary>
    [Fact]
    public void MarkersMenuListsCluesPagesAndNoResult()
    {
        // Waypoints are added as 3, 2, 1 so that the list's order by number is actually checked.
        AddWaypoint(3).IsUnlocked = true;
        AddWaypoint(2).Content.Clue = "Near the fountain";
        Waypoint w = AddWaypoint(1);
        w.IsUnlocked = true;
        w.Content.AddContentMedia(new Media { Type = AppConstants.CONTENT_TYPE_TEXT, Name = "Intro", Description = "Hello" });
        Starter();
        var note = Make<NotificationScannerManager>("Note", null, ("Logos", new[] { Spr("warning"), Spr("search") }));
        GameObject panel = Go("Panel", note.gameObject, false);
        Set(note, "Animation", Tw(panel));
        Set(note, "Logo", Img(panel));
        Set(note, "Title", Txt(panel));
        Set(note, "Text", Txt(panel));
        Pages(Page(WayPointType.TEXT));
        var row = Make<MarkerItemScrollView>("Row", null, ("Logos", new[] { Spr("found"), Spr("locked") }));
        row.gameObject.AddComponent<Button>();
        foreach (string f in new[] { "Number", "Title", "SubTitle" }) Set(row, f, Txt(row.gameObject));
        Set(row, "Logo", Img(row.gameObject, "ColoredLogo"));
        row.gameObject.SetActive(false);
        Text none = Txt(null, "NoResult");
        none.text = "No marker";
        var list = Make<MarkerListScrollView>("List", null, ("NoResult", none.gameObject),
            ("buttonObjectPool", Make<SimpleObjectPool>("Pool", null, ("prefab", row.gameObject))));
        list.itemList = new List<MarkerData>();
        var menu = Make<MarkersMenuUIManager>("Markers", null, ("MarkerListScrollView", list));
        Ready();
        // Waypoint 2 is locked, so its row shows "?", "To discover" and the locked logo in place
        // of a title.
        Assert.Equal("1 Point 1 scanné à  00:00 found ? - To discover locked 3 Point 3 scanné à  00:00 found", Show(list));
        Assert.Equal("#2f80ed", Hex(list.GetComponentInChildren<Image>()));
        Assert.False(On("No marker"));
        // Tapping the locked row opens a notification with the search logo and the waypoint's
        // clue.
        StandIn.Tap(list.transform.GetChild(1).gameObject);
        Assert.True(On("[image search]\nPetit indice\nNear the fountain"));
        // Tapping a found row opens its pages, here the text media's name and description.
        StandIn.Tap(list.transform.GetChild(0).gameObject);
        Assert.True(On("Intro\nHello"));
        // After CleanAllData a reopen leaves the list empty and shows the no-result text.
        WaypointManager.GetInstance().CleanAllData();
        menu.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
        Assert.True(list.transform.childCount == 0 && On("No marker"));
        Assert.Empty(StandIn.Errors);
    }

    /// <summary>Question pages: one answer at a time, colours, answer sent and saved, +500 once, shown answered after reload.</summary>
    [Fact]
    public void QuestionPagesScoreOnceAndShowAnsweredAfterReload()
    {
        Visitor v = Register();
        Waypoint w = AddWaypoint(4);
        // Answer 70 is the wrong one and 71 the right one; they are shown by Number, so box 0
        // holds the right answer and box 1 the wrong one.
        w.Content.AddQuestion(Q(7, "Capital?", "Paris it is", ("Lyon", false, 2), ("Paris", true, 1)));
        w.Content.AddQuestion(Q(8, "2+2?", "Four", ("4", true, 1), ("5", false, 2), ("6", false, 3), ("7", false, 4), ("8", false, 5)));
        Starter();
        Bubble();
        WayPointBehaviour q = QuestionPage(out Checkbox[] box);
        WayPointUIManager pages = Pages(q);
        Ready();
        // For the first two boxes, returns x when checked and ! when not interactable, followed by
        // the box colour.
        string State() => string.Join(" ", box.Take(2).Select(b => (b.IsChecked() ? "x" : "") + (b.GetComponent<Button>().interactable ? "" : "!") + Hex(b.GetComponentInChildren<Image>())));

        pages.ShowWayPointFromMenu(4);
        StandIn.Frame();
        Assert.Equal("Point 4 Capital? Paris Lyon", Show(q));
        StandIn.Tap(box[0].gameObject);
        StandIn.Tap(box[1].gameObject);
        // Tapping box 1 after box 0 leaves only box 1 checked, since one answer can be chosen at a
        // time.
        Assert.Equal("#2f80ed x#2f80ed", State());
        q.GoNext();
        // GoNext locks the answers: the right one turns green #16b75a, and the chosen wrong one
        // red #a62650.
        Assert.Equal("!#16b75a x!#a62650", State());
        Assert.Equal("Point 4 Paris it is Next Capital? Paris Lyon", Show(q));
        RunUntil(() => Server.Answers.Count == 1);
        // The sent answer id is 70, the wrong answer chosen in box 1.
        Assert.Equal((v.VisitorData.Id, 104, 70), Server.Answers[0]);
        q.GoNext();
        Assert.Equal("Point 4 Next 2+2? 4 5 6 7", Show(q)); // a fifth answer has no box
        Assert.Equal("#2f80ed #2f80ed", State());
        // A correct answer to the second question scores 500; the wrong first answer scored
        // nothing.
        StandIn.Tap(box[0].gameObject);
        q.GoNext();
        Assert.Equal(500, v.VisitorData.Score);
        q.GoNext();
        RunUntil(() => !q.gameObject.activeSelf && Server.Answers.Count == 2);

        // After the reload the first question shows as answered, with its choice locked and the
        // comment visible.
        WaypointManager.Reset();
        WaypointManager.GetInstance().LoadWaypoints();
        pages.ShowWayPointFromMenu(4);
        Assert.Equal("!#2f80ed x!#a62650", State());
        Assert.Contains("Paris it is", Show(q));
        q.GoNext();
        // The second question comes back with the right answer checked in green.
        Assert.Equal("x!#16b75a !#2f80ed", State());
        q.GoNext();
        StandIn.Wait(0.5f);
        Assert.False(q.gameObject.activeSelf);
        Assert.Equal(500, v.VisitorData.Score);
        Assert.Equal(2, Server.Answers.Count);
        // The only error allowed is the one logged for the five-answer question.
        Assert.All(StandIn.Errors, e => Assert.Equal("INVALID number of answer for question", e));
    }

    /// <summary>A tracked point shows its content and opens its locked waypoint's pages once; passing them unlocks, saves and scores the scan.</summary>
    [Fact]
    public void ScannedPointOpensPagesThenUnlocks()
    {
        Visitor v = Register();
        // Answer 70 is the right one here, in box 0.
        AddWaypoint(2).Content.AddQuestion(Q(7, "Capital?", "Paris it is", ("Paris", true, 1), ("Lyon", false, 2)));
        Starter();
        Bubble();
        WayPointBehaviour q = QuestionPage(out Checkbox[] box);
        Pages(q);
        var target = Make<TrackableBehaviour>("ImageTarget-2", null, ("mTrackableName", "point-2"));
        target.gameObject.AddComponent<TrackerMarker>();
        Renderer cube = Make<MeshRenderer>("Cube", target.gameObject);
        Make<ArMediaLoader>("Ar", null, ("markers", new List<GameObject> { target.gameObject }));
        Ready();
        // The content under the target stays hidden until tracking starts.
        Assert.False(cube.enabled);

        target.SetStatus(Status.TRACKED);
        Assert.True(cube.enabled && q.gameObject.activeSelf);
        StandIn.Tap(box[0].gameObject);
        // Losing and regaining the target hides and reshows the cube, and the earlier check mark
        // is still there.
        target.SetStatus(Status.NO_POSE);
        Assert.False(cube.enabled);
        target.SetStatus(Status.TRACKED);
        Assert.True(box[0].IsChecked());
        q.GoNext();
        // The first GoNext only marks the answer; the waypoint is still locked.
        Assert.False(WaypointManager.GetInstance().IsUnlocked(2));
        q.GoNext();
        // The score is 600, against 500 for a correct answer in the question test, so the scan
        // itself adds the other 100.
        Assert.Equal(600, v.VisitorData.Score);
        WaypointManager.Reset();
        WaypointManager.GetInstance().LoadWaypoints();
        Assert.True(WaypointManager.GetInstance().IsUnlocked(2));
        RunUntil(() => Server.ScanCounts.GetValueOrDefault(102) == 1 && Server.Answers.Count == 1);
        Assert.Equal((v.VisitorData.Id, 102, 70), Server.Answers[0]);
        Assert.Empty(StandIn.Errors);
    }

    /// <summary>Photo page: information, take, review writes a watermarked JPG and uploads it; next time straight to taking, skip sends nothing.</summary>
    [Fact]
    public void PhotoPageWritesWatermarkedJpgAndUploads()
    {
        Register();
        AddWaypoint(5).Content.AddContentMedia(new Media { Type = AppConstants.CONTENT_TYPE_SNAP });
        // The red 20x10 logo is the watermark that goes into the saved photo.
        Starter(logo: Med("logo", 0, ".png", Png(20, 10, new Color(1, 0, 0))));
        Make<Camera>("Cam").gameObject.AddComponent<SnapShotBehaviour>();
        Canvas main = Make<Canvas>("CanvasMain");
        Make<CanvasAnimationBehaviour>("Container", main.gameObject);
        WayPointBehaviour p = Page(WayPointType.SNAP);
        foreach (string f in new[] { "Information", "Snap", "Review" })
        {
            var m = Make<ScannerMenuUIManager>(f, null, ("ReturnButton", false));
            GameObject panel = Go(f + "Panel", m.gameObject, false);
            Txt(panel).text = f;
            Set(m, "UITweenAnimation", Tw(panel));
            Set(p, f, m);
        }
        Set(p, "ResultImage", Img(p.gameObject));
        WayPointUIManager pages = Pages(p);
        Ready();

        pages.ShowWayPointFromMenu(5);
        Assert.True(On("Information") && !On("Snap"));
        p.GoToTakingPhoto();
        StandIn.Wait(0.8f);
        // While the photo is being taken, the main canvas is off and only the Snap panel shows.
        Assert.True(!main.enabled && On("Snap") && !On("Information"));
        p.GoToReview();
        StandIn.Wait(0.6f);
        Assert.True(main.enabled && On("Review"));
        // The 5 in the file name is the waypoint number.
        string path = Path.Combine(StandIn.PersistentDataPath, "SnapShotHackeo", "SnapShot5.jpg");
        var photo = new Texture2D(2, 2);
        photo.LoadImage(File.ReadAllBytes(path));
        // The pixel at (940, 45) is red from the logo watermark, while the one at (100, 300) is
        // not red; the saved image is 1030x639.
        Color mark = photo.GetPixel(940, 45), back = photo.GetPixel(100, 300);
        Assert.Equal((1030, 639), (photo.width, photo.height));
        Assert.True(mark.r > 0.8f && mark.g < 0.2f && back.r < 0.2f);
        p.GoNext();
        RunUntil(() => Server.Pictures.Count == 1 && !p.gameObject.activeSelf);
        // The uploaded bytes are exactly the saved JPG.
        Assert.Equal(File.ReadAllBytes(path), Server.Pictures[0].Bytes);

        // The 1.1 s wait lets the previous close finish; a second visit then skips the information
        // panel and goes straight to Snap.
        StandIn.Wait(1.1f);
        pages.ShowWayPointFromMenu(5);
        Assert.True(On("Snap") && !On("Information"));
        // Skip closes the page without uploading anything.
        p.Skip();
        StandIn.Wait(0.5f);
        Assert.False(p.gameObject.activeSelf);
        Assert.Single(Server.Pictures);
        Assert.Empty(StandIn.Errors);
    }

    /// <summary>Audio length and play/pause, local video, YouTube link label and icon, image, and the page dots along the pages; a question without its page is skipped.</summary>
    [Fact]
    public void PagesPlayAudioShowLinkAndImageWithDots()
    {
        Waypoint w = AddWaypoint(6);
        w.Content.AddContentMedia(Med("chime", AppConstants.CONTENT_TYPE_SOUND, ".wav", Wav(75)));
        Media clip = Med("clip", AppConstants.CONTENT_TYPE_VIDEO, ".mp4", new byte[1]);
        w.Content.AddContentMedia(clip);
        var link = new Media { Type = AppConstants.CONTENT_TYPE_LINK };
        link.SetWebPath("https://youtu.be/abc");
        w.Content.AddContentMedia(link);
        w.Content.AddContentMedia(Med("Poster", AppConstants.CONTENT_TYPE_IMAGE, ".png", Png(4, 2, Color.blue)));
        // No question page is in the list, so this question is skipped, and four pages leave the
        // fifth dot hidden.
        w.Content.AddQuestion(Q(9, "Skipped?", "", ("No question page here", true, 1)));
        WayPointBehaviour a = Page(WayPointType.AUDIO), v = Page(WayPointType.VIDEO), l = Page(WayPointType.LINK), i = Page(WayPointType.IMAGE);
        var player = Make<AudioStreamBehaviour>("Player", a.gameObject);
        AudioSource source = player.gameObject.AddComponent<AudioSource>();
        GameObject play = Go("Play", player.gameObject), pause = Go("Pause", player.gameObject);
        Set(player, "Play", play);
        Set(player, "Pause", pause);
        Set(player, "LengthAudio", Txt(player.gameObject));
        Set(a, "Audio", player);
        var video = Make<VideoStreamWayPoint>("Video", v.gameObject);
        var vp = video.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        Set(video, "Player", vp);
        Set(v, "Video", video);
        Button button = Make<Button>("Link", l.gameObject);
        Img(button.gameObject).sprite = Spr("link");
        Set(l, "LinkButton", button);
        Set(l, "LinkText", Txt(button.gameObject));
        Set(l, "Logo360Video", Spr("360"));
        Set(i, "Image", Img(i.gameObject));
        WayPointUIManager pages = Pages(a, v, l, i);

        pages.ShowWayPointFromMenu(6);
        Assert.Equal("Oooo-", Dots());
        RunUntil(() => On("Length: 01:15"));
        player.PlaySound();
        Assert.True(pause.activeSelf && !play.activeSelf);
        // After 76 s the 75 s clip has ended, and the play button is back.
        StandIn.Wait(76);
        Assert.True(play.activeSelf && !pause.activeSelf);
        // Playing again and then moving to the next page stops the audio.
        player.PlaySound();
        Assert.Equal("oOoo-", Next(a));
        Assert.True(play.activeSelf && !source.isPlaying);
        // The video player is given the media's local path.
        Assert.Equal(clip.GetLocalPath(), vp.url);
        Assert.Equal("ooOo-", Next(v));
        // The link button shows the 360 sprite and the watch label.
        Assert.True(On("[image 360]\nWatch the video"));
        Assert.Equal("oooO-", Next(l));
        Assert.True(On("[image Poster]"));
        // Leaving the last page hides every dot and closes the page.
        Assert.True(Next(i) == "-----" && !i.gameObject.activeSelf);
        Assert.Empty(StandIn.Errors);
    }

    /// <summary>The event's map image, zoom in stops at 4 and zoom out at 0.5.</summary>
    [Fact]
    public void MapShowsEventMapAndZoomStaysWithinLimits()
    {
        Starter(Med("Map", 0, ".png", Png(8, 4, new Color(0, 1, 0))));
        Image img = Img(null, "MapImage");
        var map = Make<MapMenuUIManager>("Map", null, ("MapImage", img), ("MapRect", img.rectTransform));
        Ready();
        RunUntil(() => On("[image Map]"));
        float Zoom(Action act)
        {
            act();
            StandIn.Wait(0.3f);
            return img.transform.localScale.x;
        }
        Zoom(map.ZoomIn);
        Zoom(map.ZoomIn);
        // Three zoom-ins already go above 3, and a fourth leaves the scale unchanged, so the upper
        // cap has been reached.
        float top = Zoom(map.ZoomIn);
        Assert.True(top > 3);
        Assert.Equal(top, Zoom(map.ZoomIn));
        Zoom(map.ZoomOut);
        Zoom(map.ZoomOut);
        // Three zoom-outs reach a scale between 0.5 and 1, and a fourth changes nothing.
        float low = Zoom(map.ZoomOut);
        Assert.InRange(low, 0.5f, 1);
        Assert.Equal(low, Zoom(map.ZoomOut));
    }

    /// <summary>Image, 300x200 GIF scaled 0.1 wide by 0.0667 high, OBJ and Poly assets under the markers, hidden, turning, light by marker type; MarkerLoader on LOADED, once.</summary>
    [Fact]
    public void ArMediaLoaderPlacesContentHiddenAndPicksLight()
    {
        PolyApi.AssetFolder = StandIn.PersistentDataPath;
        // The asset description for chair names one OBJ format whose root file is tri.obj.
        File.WriteAllText(Path.Combine(StandIn.PersistentDataPath, "chair.json"),
            "{\"name\":\"assets/chair\",\"displayName\":\"Chair\",\"formats\":[{\"formatType\":\"OBJ\",\"root\":{\"relativePath\":\"tri.obj\"}}]}");
        // Media types here are 2 for the image, 0 for the GIF and 1 for the OBJ, and waypoint n+1
        // gets the n-th media.
        Media[] ar = { Med("pic", 2, ".png", Png(4, 2, new Color(1, 0, 0))), Med("spin", 0, ".gif", Gif),
            Med("tri", 1, ".obj", Encoding.ASCII.GetBytes("v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n")),
            Poly(4, MarkerPositionType.WALL), Poly(5, MarkerPositionType.FLOOR) };
        for (int n = 0; n < ar.Length; n++)
            AddWaypoint(n + 1).Content.AddArMedia(ar[n]);
        Starter();
        var loader = Make<ArMediaLoader>("Ar");
        loader.gameObject.AddComponent<PolyController>();
        loader.markers = ar.Select((m, n) => Go("Marker" + n)).ToList();
        loader.LightWall = Go("Wall", null, false);
        loader.LightFloor = Go("Floor", null, false);
        var simple = Make<MarkerLoader>("Simple");
        simple.markers = ar.Take(3).Select((m, n) => Go("Target" + n)).ToArray();
        Ready();
        StandIn.Wait(0.2f);

        // One renderer per media, each created disabled until its marker is found.
        Renderer[] all = loader.markers.SelectMany(m => m.GetComponentsInChildren<Renderer>()).ToArray();
        Assert.Equal(5, all.Length);
        Assert.All(all, r => Assert.False(r.enabled));
        Assert.Equal(4, all[0].material.mainTexture.width);
        Vector3 gif = all[1].transform.localScale;
        // The GIF is 0.1 wide, and its height of 0.0667 is 0.1 times its height over its width.
        Assert.Equal(0.1, gif.x, 3);
        Assert.Equal(0.0667, gif.y, 3);
        // The OBJ's three vertices make the mesh.
        Assert.Equal(3, all[2].GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        Transform poly = loader.markers[3].transform.GetChild(0);
        Assert.Equal("PolyObjectParent/Chair", poly.name + "/" + poly.GetChild(0).name);
        float turn = poly.localRotation.eulerAngles.y;
        StandIn.Frame();
        // With InfiniteRotation, the poly asset's yaw changes from one frame to the next.
        Assert.NotEqual(turn, poly.localRotation.eulerAngles.y);
        // A WALL marker turns on the wall light and a FLOOR marker the floor light, each turning
        // the other off.
        loader.OnTrackingFound(4);
        Assert.True(loader.LightWall.activeSelf && !loader.LightFloor.activeSelf);
        loader.OnTrackingFound(5);
        Assert.True(loader.LightFloor.activeSelf && !loader.LightWall.activeSelf);
        Assert.True(simple.markers[0].GetComponentInChildren<Renderer>().enabled);
        // MarkerLoader places the OBJ child at local z 0.6.
        Assert.Equal(0.6, simple.markers[2].transform.GetChild(0).localPosition.z, 3);
        StandIn.Wait(3);
        Assert.Equal(new[] { 1, 0, 1 }, simple.markers.Select(m => m.transform.childCount)); // the GIF's type 0 loads nothing
        Assert.Empty(StandIn.Errors);
    }

    /// <summary>Leaderboard's top three item and rows, team backgrounds, pooled rows reused, foreign items destroyed.</summary>
    [Fact]
    public void LeaderboardTopThreeTeamsAndPoolReuse()
    {
        Make<ColoredUI>("Colored");
        var row = Make<ScoreItemScrollView>("Row", null, ("spriteScores", new[] { Spr("gold"), Spr("silver"), Spr("team") }));
        Set(row, "Background", Img(row.gameObject));
        foreach (string f in new[] { "Name", "Position", "Score" }) Set(row, f, Txt(row.gameObject));
        row.gameObject.SetActive(false);
        var top = Make<ScoreItemScrollView>("Top");
        foreach (string f in new[] { "Names", "Positions", "Scores" }) Set(top, f, new[] { Txt(top.gameObject), Txt(top.gameObject), Txt(top.gameObject) });
        top.gameObject.SetActive(false);
        var board = Make<ScoreScrollListView>("Board", null, ("SpecialFirstItemPrefab", top.gameObject),
            ("buttonObjectPool", Make<SimpleObjectPool>("Pool", null, ("prefab", row.gameObject))));
        // Positions count from 1, and scores go down from 900 in steps of 100.
        List<ScoreData> Rows(params string[] names) => names.Select((n, i) => new ScoreData { Name = n, Position = i + 1, Score = 100 * (9 - i) }).ToList();

        board.itemList = Rows("Ann", "Bob", "Cid", "Dan");
        board.RefreshDisplay();
        // The first three rows go into the special top item, and the rest into pooled rows.
        Assert.Equal("Ann Bob Cid 1 2 3 900 800 700 Dan 4 600", Show(board));
        GameObject special = board.transform.GetChild(0).gameObject, dan = board.transform.GetChild(1).gameObject;
        board.itemList = Rows("Red", "Blue", "Green", "Gold");
        // With the flag set, the first three rows get the gold, silver and team sprites, and later
        // rows get the team sprite.
        board.RefreshDisplay(true);
        StandIn.Frame();
        Assert.Equal("gold Red 1 900 silver Blue 2 800 team Green 3 700 team Gold 4 600", Show(board));
        // The pooled row used for the fourth entry is reused as the first row.
        Assert.Same(dan, board.transform.GetChild(0).gameObject);
        // The special top item is destroyed, not pooled.
        Assert.True(special == null);
    }

    /// <summary>Schedule day tabs with French day names, the chosen day's events, a tab tap; LocalizationUIText.</summary>
    [Fact]
    public void ScheduleFrenchDayTabsListTheChosenDay()
    {
        // Switching to French sets both the day names and the localized label.
        LocalizationManager.Instance.currentLanguageID = LanguageEnum.FRENCH;
        var label = Make<LocalizationUIText>("Label", null, ("key", "WAYPOINT_NEXT_STEP"));
        var tab = Make<ScheduleDayItemViewList>("Tab", null, ("Backgrounds", new[] { Spr("on"), Spr("off") }));
        Set(tab, "Button", tab.gameObject.AddComponent<Button>());
        Set(tab, "Background", Img(tab.gameObject));
        Set(tab, "Text", Txt(tab.gameObject));
        tab.gameObject.SetActive(false);
        var item = Make<ScheduleItemViewList>("Item");
        foreach (string f in new[] { "Time", "Room", "Name", "Description" }) Set(item, f, Txt(item.gameObject));
        item.gameObject.SetActive(false);
        GameObject days = Go("Days");
        var list = Make<ScheduleScrollListView>("Schedule", null, ("DayPrefab", tab.gameObject), ("ContentDays", days.transform),
            ("buttonObjectPool", Make<SimpleObjectPool>("Pool", null, ("prefab", item.gameObject))));
        ScheduleDayData Day(int d, string time, string room, string name) =>
            new ScheduleDayData { Date = new DateTime(2024, 5, d), Events = { new ScheduleData { Time = time, Room = room, Name = name, Description = "Open" } } };
        list.itemList = new List<ScheduleDayData> { Day(6, "10:00", "Hall a", "Talk"), Day(7, "12:00", "Garden", "Lunch") };

        list.RefreshDisplay();
        StandIn.Frame();
        // The first day's tab starts selected; day names, rooms and event names are in upper case.
        Assert.Equal("on LUNDI 6 off MARDI 7", Show(days.transform));
        Assert.Equal("10:00 HALL A TALK Open", Show(list));
        Assert.Equal("Suivant", label.GetComponent<Text>().text);
        // Tapping the second tab selects it and lists that day's events.
        StandIn.Tap(days.transform.GetChild(1).gameObject);
        Assert.Equal("off LUNDI 6 on MARDI 7", Show(days.transform));
        Assert.Equal("12:00 GARDEN LUNCH Open", Show(list));
        // EmptyButtons then a refresh rebuilds the tabs from the new list, and its first day is
        // selected.
        list.EmptyButtons();
        list.itemList.Add(Day(8, "9:00", "Hall b", "Quiz"));
        list.RefreshDisplay();
        StandIn.Frame();
        Assert.Equal("on MERCREDI 8", Show(days.transform));
        Assert.Equal("9:00 HALL B QUIZ Open", Show(list));
    }
}
