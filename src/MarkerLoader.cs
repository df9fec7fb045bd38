/*
 * Loads AR images and models under marker objects just once. Loading starts on whichever comes
 * first: three seconds after `Start`, or a LOADED game status from `EventManager`. Waypoint number
 * N goes to `markers[N-1]`.
 */
using UnityEngine;
using TriLib;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class MarkerLoader : MonoBehaviour, OnEventChangeListener
{
    public GameObject[] markers;
    /// <summary>
    /// Guards the one-time load; it is set only once there is at least one waypoint.
    /// </summary>
    private bool Loaded = false;

    public void GameStatusChanged(int GameStatus)
    {
        if (GameStatus == AppConstants.GAME_STATUS_LOADED)
        {
            // Loading runs once, after the 3 s delay or on the first LOADED status with waypoints.
            runMarkerLoading();
        }
    }

    private IEnumerator Start()
    {
        EventManager.GetInstance().AddEventListener(this);

        //Wait for the Vuforia engine to boot so marker registering won't trigger loading
        yield return new WaitForSeconds(3f);
        runMarkerLoading();
    }

    private void runMarkerLoading()
    {
        List<Waypoint> waypoints = WaypointManager.GetInstance().GetAllWaypoint();
        // With no waypoints yet, nothing is marked loaded, so a later call can still run the load.
        if (Loaded || waypoints.Count == 0)
            return;
        Loaded = true;
        foreach (Waypoint wp in waypoints)
        {

            WaypointContent content = wp.Content;
            // Numbers start at 1. With 3 markers, number 3 goes to index 2.
            int markerId = content.Number;
            // Waypoints come by number, so the first one past the markers ends the loading.
            if (markerId > markers.Length)
                break;

            if (content.GetArMediasCount() > 1)
            {
                // Several medias on one waypoint are treated as the files of one model; only model
                // files load.
                loadOBJ(content.GetArMedias(), markerId - 1);
            }
            else
            {
                foreach (Media media in content.GetArMedias())
                {
                    // An image goes to loadImage and a model to load3DModel. Any other type loads
                    // nothing.
                    switch (media.Type)
                    {
                        case AppConstants.AUGMENTED_CONTENT_TYPE_IMAGE:
                            loadImage(media, markerId - 1);
                            break;
                        case AppConstants.AUGMENTED_CONTENT_TYPE_MODEL:
                            load3DModel(media, markerId - 1);
                            break;
                    }
                }
            }
        }
    }

    private void loadOBJ(List<Media> medias, int markerTarget)
    {
        foreach (Media media in medias)
        {
            if (media.IsModelFile())
                load3DModel(media, markerTarget);
        }
    }

    private void load3DModel(Media media, int markerTarget)
    {
        GameObject markerTargetGO = markers[markerTarget];

        using (var assetLoader = new AssetLoader())
        {
            var options = ScriptableObject.CreateInstance<AssetLoaderOptions>();

            options.AutoPlayAnimations = true;
            // The model is loaded synchronously from the local file; disposing the `AssetLoader`
            // at the end of the `using` does not remove the created object.
            GameObject arobject = assetLoader.LoadFromFile(media.GetLocalPath(), options);

            arobject.transform.parent = markerTargetGO.transform;
            // Fixed placement: 0.6 up and 0.6 forward from the marker origin, at one fifth scale.
            arobject.transform.localPosition = new Vector3(0.0f, 0.6f, 0.6f);
            arobject.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
    }

    private void loadImage(Media media, int markerTarget)
    {
        GameObject markerTargetGO = markers[markerTarget];

        byte[] bytes = File.ReadAllBytes(media.GetLocalPath());

        // The 2x2 size is a placeholder; `LoadImage` replaces it with the decoded image size.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);

        GameObject plane = GameObject.CreatePrimitive(PrimitiveType.Quad);
        plane.transform.parent = markerTargetGO.transform;
        plane.transform.localPosition = new Vector3(0.0f, 0f, 0f);
        plane.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // Half a turn about the quad's own up axis, so its visible face points the other way along
        // the marker's local z.
        plane.transform.RotateAround(plane.transform.position, plane.transform.up, 180.0f);

        plane.GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");
        plane.GetComponent<Renderer>().material.mainTexture = texture;
    }

    private void OnDestroy()
    {
        // Unregisters from `EventManager` so it no longer receives status changes.
        EventManager.GetInstance().RemoveEventListener(this);
    }
}
