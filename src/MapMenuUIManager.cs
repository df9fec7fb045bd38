/*
 * Shows the event map image and zooms it with animated scale changes from UI buttons. The zoom
 * level doubles or halves between 0.5 and 4.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MapMenuUIManager : MonoBehaviour
{
    [SerializeField]
    private Image MapImage;
    [SerializeField]
    private RectTransform MapRect;
    [SerializeField]
    private RectTransform Mask;
    [SerializeField]
    private RectTransform Canvas;

    /// <summary>
    /// Set only after the image has loaded, so later data-ready events do not load it again.
    /// </summary>
    private bool Initialized = false;

    [SerializeField]
    private float TimeZoom = 0.2f;
    public float MaxZoom = 4f;
    private float CurrentZoom = 0.5f;

    void Start()
    {
        EventStarter.GetInstance().OnDataReady += SetupMapMenu;
    }

    private void SetupMapMenu()
    {
        // Delays the image load by 0.1 s through Unity's string-based `Invoke`, so renaming
        // `LoadImage` silently breaks this call.
        if (!Initialized)
            Invoke("LoadImage", 0.1f);
    }

    private void LoadImage()
    {
        if (EventManager.GetInstance().CurrentEvent.MapImage != null)
            SetImage(UIUtility.LoadImageFromMedia(EventManager.GetInstance().CurrentEvent.MapImage));

        Initialized = true;
    }

    public void SetImage(Sprite img)
    {
        MapImage.sprite = img;
        MapImage.preserveAspect = true;
        MapImage.SetNativeSize();
        // Anchors the map to the top-left corner of its parent.
        MapRect.anchorMin = new Vector2(0, 1);
        MapRect.anchorMax = new Vector2(0, 1);
        MapImage.SetNativeSize();
        // A starting scale of 0.5 matches the initial `CurrentZoom`, so the first zoom step starts
        // from the shown size.
        MapImage.gameObject.transform.localScale = new Vector2(0.5f, 0.5f);
    }

    public void ZoomIn()
    {
        if (CurrentZoom >= MaxZoom) return;

        // From 0.5 the zoom goes to 1, 2 and then 4; at 4 the check above stops any further zoom
        // in.
        CurrentZoom *= 2;
        UpdateMap();
    }

    private IEnumerator GoToZoom(Vector2 Start, Vector2 Final, float time)
    {
        var elapsedTime = 0f;

        while (elapsedTime < time)
        {
            MapImage.gameObject.transform.localScale = Vector2.Lerp(Start, Final, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Snaps to the exact target, because the last frame of the loop stops just short of it.
        MapImage.gameObject.transform.localScale = Final;
    }

    private IEnumerator MoveToPivot(Vector2 Start, Vector2 Final, float time)
    {
        var elapsedTime = 0f;

        while (elapsedTime < time)
        {
            MapImage.gameObject.transform.Translate(Vector2.Lerp(Start, Final, (elapsedTime / time)));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    private void UpdateMap()
    {
        // Stops any running zoom, and the new one starts from the current scale, so quick repeated
        // clicks blend smoothly.
        StopAllCoroutines();
        StartCoroutine(GoToZoom(MapImage.gameObject.transform.localScale, new Vector2(CurrentZoom, CurrentZoom), TimeZoom));
    }

    public void ZoomOut()
    {
        if (CurrentZoom < 1) return;

        // From 4 the zoom goes to 2, 1 and then 0.5; below 1 the check above stops any further
        // zoom out.
        CurrentZoom /= 2;
        UpdateMap();
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        EventStarter.GetInstance().OnDataReady -= SetupMapMenu;
    }
}
