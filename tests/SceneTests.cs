/*
 * Builds small Unity scenes from single scene scripts and checks what they do over simulated time.
 * Each test creates its objects with Make or new GameObject, stubs scene loads by adding a builder
 * under StandIn.Scenes, and drives time and input with StandIn.Frame, Wait, RunUntil, Tap and
 * Press. The assertions read the visible text through StandIn.Screen, the current scene name,
 * component fields, transforms, or files on disk. Vuforia trackables are driven by setting their
 * status directly instead of running a real tracker.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Xunit;
using Status = Vuforia.TrackableBehaviour.Status;

/// <summary>The scene scripts joined in small scenes.</summary>
public class SceneTests : GameTest
{
    /// <summary>
    /// Creates a Text whose object name and displayed text are both n, so Screen output can be
    /// matched against the names used in the setup; p is the parent, or none when it is null.
    /// </summary>
    static Text Txt(string n, GameObject p = null) => Make<Text>(n, p, ("text", n));

    /// <summary>
    /// Compares two positions with a 0.001 tolerance, so tween end positions that differ only by
    /// float rounding still pass; the failure message prints both vectors.
    /// </summary>
    static void Near(Vector3 a, Vector3 b) => Assert.True(Vector3.Distance(a, b) < 1e-3, a + " vs " + b);

    /// <summary>A tap fades to white, "Start" loads under the kept splash, which fades out and goes.</summary>
    [Fact]
    public void SplashFadesLoadsStartAndGoes()
    {
        // The stubbed Start scene builds a Welcome text, so the screen check after the load can
        // tell the new scene's content apart from the splash hint.
        StandIn.Scenes["Start"] = () => Txt("Welcome");
        var canvas = Make<Canvas>("Splash");
        Txt("Hint", canvas.gameObject);
        // The foreground starts with alpha 0, and the tap is what starts the fade toward opaque
        // white.
        var fg = Make<Image>("Fg", canvas.gameObject, ("color", new Color(1, 1, 1, 0)));
        fg.gameObject.AddComponent<DemoSplashScreen>();
        // One frame runs before the tap so the splash script has started when the tap arrives.
        StandIn.Frame();
        StandIn.Tap(fg.gameObject);
        // Right after the tap the fade is under way: alpha has left 0 but has not yet reached 1.
        Assert.InRange(fg.color.a, 0.1f, 0.9f);
        RunUntil(() => StandIn.CurrentScene == "Start");
        // The Start scene is already current while the splash canvas still exists at full white,
        // so the new scene was loaded underneath the kept splash and did not replace it.
        Assert.True(canvas != null && fg.color.a == 1);
        Assert.Equal("Welcome", StandIn.Screen());
        // The splash then fades out and destroys itself; Unity's overloaded == makes a destroyed
        // canvas compare equal to null.
        RunUntil(() => canvas == null);
    }

    /// <summary>Texts set, back key hands over to the previous panel, GoScanner waits for loaded contents, saves, opens "Scanner".</summary>
    [Fact]
    public void IntroPanelBackKeyAndGoScanner()
    {
        // The Scanner scene builds nothing, because only its name is checked.
        StandIn.Scenes["Scanner"] = () => { };
        Make<ColoredUI>("M").gameObject.AddComponent<AConfigurationCamera>();
        var welcome = Make<AbstractUIManager>("Welcome");
        var tr = new GameObject("Transition");
        var loading = Txt("Loading", tr);
        // Loading starts inactive, which keeps it out of the first screen check; GoScanner is
        // expected to show it through the transition.
        loading.gameObject.SetActive(false);
        var tw = Make<EasyTween>("Tw", tr, ("rectTransform", loading.rectTransform));
        // PreviousPanel together with CanGoBack is what lets the Cancel press hand control back to
        // the welcome panel, and IsActive marks intro as the panel currently shown.
        var intro = Make<InformationUIManager>("Intro", null, ("PreviousPanel", welcome), ("CanGoBack", true),
            ("TransitionAnimation", tw), ("TransitionObject", tr), ("IsActive", true));
        Txt("Title", intro.gameObject);
        Txt("Paragraph", intro.gameObject);
        StandIn.Frame();
        intro.SetInformations("How to play", "Scan");
        // Screen joins the visible texts with a newline, title first and then paragraph; the
        // inactive Loading text does not appear.
        Assert.Equal("How to play\nScan", StandIn.Screen());
        StandIn.Press("Cancel");
        Assert.True(welcome.IsActive && !intro.IsActive);

        // The media on waypoint 1 starts unloaded, and GoScanner has to wait for it before
        // changing scenes.
        var media = new Media();
        AddWaypoint(1).Content.AddContentMedia(media);
        EventManager.GetInstance().CurrentEvent = new Event();
        // The waypoint file is deleted first, so the File.Exists check at the end proves that
        // GoScanner wrote it.
        File.Delete(AppConstants.ENTITY_WAYPOINT_FILE);
        intro.GoScanner();
        Assert.StartsWith("Loading", StandIn.Screen());
        StandIn.Wait(3);
        // Three seconds with the media still unloaded and no scene has opened yet.
        Assert.Equal("", StandIn.CurrentScene);
        // Marking the media loaded releases the wait, and the scene switch and both saved files
        // follow.
        media.IsLoaded = true;
        RunUntil(() => StandIn.CurrentScene == "Scanner");
        Assert.True(File.Exists(AppConstants.ENTITY_WAYPOINT_FILE) && File.Exists(AppConstants.ENTITY_EVENT_FILE));
    }

    /// <summary>Side panel starts off, shows, its return button hides it and the canvas goes off; the main canvas hides late unless shown again.</summary>
    [Fact]
    public void SidePanelShowReturnAndCanvasOff()
    {
        // With AutoDisable set, the menu's canvas is expected to switch itself off while the panel
        // is idle, which the 0.5 second wait checks before Show.
        var m = Make<ScannerMenuUIManager>("Menu", null, ("AutoDisable", true));
        var canvas = m.gameObject.AddComponent<Canvas>();
        var head = new GameObject("Header");
        head.transform.SetParent(m.transform);
        var back = Make<Button>("ReturnButton", head);
        var panel = Txt("Profile", m.gameObject);
        panel.gameObject.SetActive(false);
        Set(m, "UITweenAnimation", Make<EasyTween>("Tw", m.gameObject, ("rectTransform", panel.rectTransform)));
        StandIn.Wait(0.5f);
        Assert.False(canvas.enabled);
        m.Show();
        Assert.Equal("Profile", StandIn.Screen());
        // Tapping the return button starts the hide.
        StandIn.Tap(back.gameObject);
        // The canvas is still on right after the tap, because the hide tween is still running.
        Assert.True(canvas.enabled);
        StandIn.Wait(0.4f);
        // 0.4 seconds later the panel is inactive and the canvas is off.
        Assert.True(!canvas.enabled && !panel.gameObject.activeSelf);

        // The container sits on the same object as the canvas, so its Show and Hide act on that
        // canvas; the number passed to Hide is a delay in seconds.
        var main = Make<CanvasAnimationBehaviour>("Container", m.gameObject);
        main.Show();
        main.Hide(0.5f);
        StandIn.Wait(0.3f);
        // Show arrives 0.3 seconds after Hide(0.5) and cancels it: 0.5 seconds later, 0.8 seconds
        // after the Hide, the canvas is still enabled.
        main.Show();
        StandIn.Wait(0.5f);
        Assert.True(canvas.enabled);
        // With no Show to cancel it, Hide(0.2) switches the canvas off within the 0.3 second wait.
        main.Hide(0.2f);
        StandIn.Wait(0.3f);
        Assert.False(canvas.enabled);
    }

    /// <summary>Each toggle flips its On/Off visuals, the torch and the camera side.</summary>
    [Fact]
    public void FlashAndCameraTogglesFlipVisualsAndDevice()
    {
        Make<AConfigurationCamera>("Cam");
        // Builds a toggle whose children follow the pattern BaseName+On and BaseName+Off, each
        // text paired with an EasyTween named after it plus Animation; these names are how the
        // toggle finds its two visuals.
        ToggleButton Toggle(string b, BUTTON_ACTION a)
        {
            var t = Make<ToggleButton>(b, null, ("Action", a), ("BaseName", b));
            foreach (var s in new[] { "On", "Off" })
                Make<EasyTween>(b + s + "Animation", t.gameObject, ("rectTransform", Txt(b + s, t.gameObject).rectTransform));
            return t;
        }
        var flash = Toggle("Flash", BUTTON_ACTION.FLASH);
        var flip = Toggle("Camera", BUTTON_ACTION.CAMERA_FLIP);
        var cam = CameraDevice.Instance;
        StandIn.Frame();
        // Before any toggle, both show their On visuals.
        Assert.Equal("FlashOn\nCameraOn", StandIn.Screen());
        // The order is flip then flash here and flash then flip below, so neither toggle depends
        // on the other running first.
        flip.Toggle();
        flash.Toggle();
        StandIn.Wait(0.4f);
        Assert.Equal("FlashOff\nCameraOff", StandIn.Screen());
        // After one toggle each, the visuals read Off while the torch is on and the front camera
        // is in use.
        Assert.True(cam.FlashTorchMode && cam.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT);
        flash.Toggle();
        flip.Toggle();
        StandIn.Wait(0.4f);
        Assert.Equal("FlashOn\nCameraOn", StandIn.Screen());
        // The second toggle of each restores the torch to off and the camera to the back.
        Assert.True(!cam.FlashTorchMode && cam.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_BACK);
    }

    /// <summary>Helper hidden at data ready, back after 300 s, a click replays its buttons; stays hidden once the game is over.</summary>
    [Fact]
    public void HelperButtonHidesReturnsAndReplays()
    {
        // The registered visitor is kept so its Finished flag can end the game later.
        Visitor v = Register();
        Make<EventStarter>("Starter");
        int clicks = 0;
        var markers = Make<Button>("Markers");
        markers.onClick.AddListener(() => clicks++);
        var help = Make<MarkerHelperButtonBehaviour>("Helper", null, ("EndGameBehaviour", Make<EndGameUIBehaviour>("End")),
            ("ButtonsToSimulate", new[] { markers })).gameObject;
        help.AddComponent<Button>();
        // The two frames let the starter report data ready, and the helper is hidden once that
        // happens.
        StandIn.Frame();
        StandIn.Frame();
        Assert.False(help.activeSelf);
        // 299 frames leave the helper still hidden, just short of the 300 s return.
        StandIn.Frame(299);
        Assert.False(help.activeSelf);
        // Two more frames pass that point, and the helper shows again.
        StandIn.Frame(2);
        Assert.True(help.activeSelf);
        StandIn.Tap(help);
        // The tap replays the markers button's click exactly once and hides the helper again.
        Assert.True(clicks == 1 && !help.activeSelf);
        v.VisitorData.Finished = true;
        // With the game finished, 301 frames go past the return point and the helper still stays
        // hidden.
        StandIn.Frame(301);
        Assert.False(help.activeSelf);
    }

    /// <summary>The tracked marker gives its point number, none gives -1, the fresque -2.</summary>
    [Fact]
    public void ScanGivesPointNoneOrFresque()
    {
        // The trackable name has the form point-N, and DoScan returns N for it; the fresque name
        // has its own result.
        var point = Make<TrackableBehaviour>("P", null, ("mTrackableName", "point-3"));
        var fresque = Make<TrackableBehaviour>("F", null, ("mTrackableName", "fresque"));
        var sm = ScannerManager.GetInstance();
        // With nothing tracked, DoScan returns -1.
        Assert.Equal(-1, sm.DoScan());
        point.SetStatus(Status.TRACKED);
        Assert.Equal(3, sm.DoScan());
        point.SetStatus(Status.NO_POSE);
        // NO_POSE makes point-3 lost, while EXTENDED_TRACKED still counts as found for the
        // fresque, which gives -2.
        fresque.SetStatus(Status.EXTENDED_TRACKED);
        Assert.Equal(-2, sm.DoScan());
    }

    /// <summary>The visitor's uploaded pictures on turning rings (5 then the rest), a tap brings one forward and back, losing the target clears them.</summary>
    [Fact]
    public void FresqueRingsTapAndLoss()
    {
        Register();
        // Six 4x4 PNG uploads make six pictures for the fresque; RunUntil waits until the server
        // stub has recorded all of them.
        for (int i = 0; i < 6; i++)
            APIManager.GetInstance().UploadImage(new Texture2D(4, 4).EncodeToPNG());
        RunUntil(() => Server.Pictures.Count == 6);
        Make<Camera>("Cam");
        var target = Make<TrackableBehaviour>("Target", null, ("mTrackableName", "fresque"));
        var fresque = Make<Fresque>("Fresque", target.gameObject, ("isLightScanner", true));
        target.gameObject.AddComponent<TrackerFresque>().fresque = fresque;
        Make<LightScannerManager>("Light", null, ("fresque", fresque));
        // Each picture gets a plane with a ClickManager, so six of them means every download has
        // been placed.
        RunUntil(() => fresque.GetComponentsInChildren<ClickManager>().Length == 6);
        var rings = fresque.GetComponentsInChildren<PlaneRotation>().Select(r => r.transform).ToArray();
        // The first ring holds five planes and the second holds the one left over.
        Assert.Equal(new[] { 5, 1 }, rings.Select(r => r.childCount));
        Assert.All(fresque.GetComponentsInChildren<Renderer>(), r => Assert.Equal(4, r.material.mainTexture.width));
        target.SetStatus(Status.TRACKED);
        float y = rings[0].eulerAngles.y;
        StandIn.Wait(1);
        // Once the target is tracked the first ring turns, and over one second its yaw grows by
        // between 5 and 6 degrees.
        Assert.InRange(rings[0].eulerAngles.y - y, 5f, 6f);

        var plane = rings[0].GetChild(0);
        var home = plane.localPosition;
        // The first tap lifts the plane out of its ring onto the fresque at local (0, 0.5, 0)
        // within 0.6 seconds.
        StandIn.Tap(plane.gameObject);
        StandIn.Wait(0.6f);
        Assert.Equal(fresque.transform, plane.parent);
        Near(new Vector3(0, 0.5f, 0), plane.localPosition);
        // The second tap puts the plane back under its ring at the local position it had before.
        StandIn.Tap(plane.gameObject);
        StandIn.Wait(0.6f);
        Assert.Equal(rings[0], plane.parent);
        Near(home, plane.localPosition);

        // Losing the target removes every child of the fresque, rings included, by the next frame.
        target.SetStatus(Status.NO_POSE);
        StandIn.Frame();
        Assert.Equal(0, fresque.transform.childCount);
    }

    /// <summary>Rotate turns about the world axis, PlaneRotation about its own up, side panels sized around the photo, kept objects survive a load until DestroyAll.</summary>
    [Fact]
    public void RotatorsSnapPanelsAndKeptObjects()
    {
        var rot = Make<Rotate>("R").transform;
        var ring = Make<PlaneRotation>("P", null, ("speed", 10f)).transform;
        // Euler(90, 0, 0) turns the ring's up toward world forward and its forward toward world
        // down, (0, -1, 0).
        ring.localRotation = Quaternion.Euler(90, 0, 0);
        Vector3 f0 = ring.forward;
        var left = Make<Image>("L").rectTransform;
        var right = Make<Image>("Rt").rectTransform;
        Make<BackgroundSnapBehaviour>("Snap", null, ("Left", left), ("Right", right));
        // One second of turning.
        StandIn.Wait(1);
        // Rotate turns about world y and reaches about 20 degrees in one second.
        Assert.InRange(rot.eulerAngles.y, 19.5f, 20.5f);
        // The ring's up is unchanged, which shows it turns about its own up axis.
        Near(Vector3.forward, ring.up);
        // At speed 10 for one second the forward turns 10 degrees, so its dot with the starting
        // forward is cos 10°, about 0.9848.
        Assert.InRange(Vector3.Dot(f0, ring.forward), 0.9845f, 0.9851f);
        // The left panel is 15 wide, and its centre sits half that width left of the origin; the
        // right panel's centre sits the same distance to the right.
        Assert.True(left.sizeDelta.x == 15 && left.localPosition.x == -7.5f && right.localPosition.x == 7.5f);

        var kept = new GameObject("Kept");
        var gone = new GameObject("Gone");
        // The object is registered through DontDestroyOnLoadManager, so it survives the load and
        // DestroyAll can remove it later.
        DontDestroyOnLoadManager.DontDestroyOnLoad(kept);
        StandIn.Scenes["Next"] = () => { };
        SceneManager.LoadScene("Next");
        StandIn.Frame();
        // After the load the registered object remains and the plain one has been destroyed.
        Assert.True(kept != null && gone == null);
        DontDestroyOnLoadManager.DestroyAll();
        StandIn.Frame();
        // DestroyAll removes the registered object by the next frame.
        Assert.True(kept == null);
    }
}
