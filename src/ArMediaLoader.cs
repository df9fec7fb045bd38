/*
 * Loads the AR content of each waypoint under the matching marker object once the event data is
 * ready, then spins the registered models every frame. When the event fires, a coroutine walks the
 * waypoints and sends each to an image, GIF, model or Poly loader. Every loader attaches its
 * result to `markers[Number - 1]` and hides its renderers. `MarkersObjectsToRotate` links the
 * loaders, `Update` and `OnTrackingFound`: it holds the Poly models that rotate, and it supplies
 * the light placement for a tracked marker id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using TriLib;
using UnityEngine.Rendering;
using Vuforia;
using PolyToolkit;

public class ArMediaLoader : MonoBehaviour
{
    /// <summary>
    /// Scene-wide singleton set in `Awake`; `GetInstance` returns null until the first component
    /// has woken.
    /// </summary>
    private static ArMediaLoader instance;
    /// <summary>
    /// Zero-based marker targets: waypoint number 1 goes to index 0, and so on.
    /// </summary>
    public List<GameObject> markers;
    public GameObject LightWall;
    public GameObject LightFloor; 

    private PolyController mPolyController;
    /// <summary>
    /// Filled only by `AddObjToInfRotate`; read every frame by `Update` and searched by id in
    /// `OnTrackingFound`.
    /// </summary>
    private List<ObjContainer> MarkersObjectsToRotate = new List<ObjContainer>();
    /// <summary>
    /// Counts items handed to a loader; each of the three loaders increments it once per item.
    /// </summary>
    private int InitializedItem;

    public static ArMediaLoader GetInstance() { return instance; }
    
    /// <summary>
    /// A second instance destroys its whole GameObject, not just this component, so the first one
    /// stays the only loader.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Several instance of ArMediaLoader");
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
         mPolyController = GetComponent<PolyController>();

        // Loading waits for this event; `OnDisable` removes the handler so a disabled loader is
        // not called again.
        EventStarter.GetInstance().OnDataReady += SetupArMediaLoader;

        PolyApi.Init(null, null);
    }

    private void SetupArMediaLoader()
    {
        StartCoroutine(runMarkerLoading());
    }

    /// <summary>
    /// Yields one frame after each waypoint, so the loading of several markers is spread over
    /// frames.
    /// </summary>
    private IEnumerator runMarkerLoading()
    {
        List<Waypoint> waypoints = WaypointManager.GetInstance().GetAllWaypoint();
        foreach (Waypoint wp in waypoints)
        {
            WaypointContent content = wp.Content;
            // Waypoint numbers start at 1, so number 3 maps to `markers[2]`.
            int markerId = content.Number - 1;

            // Safety check
            if (markers.Count <= markerId)
            {
                // This ends the loop for all remaining waypoints, not just this one.
                break;
            }

            // Several AR medias on one waypoint are treated as a set of files for one model; zero
            // medias loads nothing.
            if (content.GetArMediasCount() > 1)
            {
                loadOBJ(content.GetArMedias(), markerId, content.GetPosition());
            }
            else if (content.GetArMediasCount() == 1)
            {
                Media media = content.GetArMedias().ElementAt(0);
                
                switch (media.GetArType())
                {
                    case ArMediaType.IMAGE:
                    case ArMediaType.IMAGE_GIF:
                        loadImage(media, markerId, content.GetPosition());
                        break;
                    case ArMediaType.MODEL:
                        load3DModel(media, markerId, content.GetPosition());
                        break;
                    case ArMediaType.POLY:
                        loadPolyGoogle(media, markerId, content.GetPosition());
                        break;
                    default:
                        Debug.LogError("Wrong AR Type");
                        break;
                }
            }

            // Resumes the loop on the next frame.
            yield return null;
        }
    }

    /// <summary>
    /// Only the files that `IsModelFile` accepts are loaded; each one is loaded separately under
    /// the same marker.
    /// </summary>
    private void loadOBJ(List<Media> medias,int markerTarget,Position pos)
    {
        foreach (Media media in medias)
        {
            if(media.IsModelFile())
                load3DModel(media, markerTarget, pos);
        }
    }

    private void load3DModel(Media media, int markerTarget,Position pos)
    {
        GameObject markerTargetGO = markers[markerTarget];

        using (var assetLoader = new AssetLoader())
        {
            var options = ScriptableObject.CreateInstance<AssetLoaderOptions>();

            options.AutoPlayAnimations = true;

            // Exits before TriLib is called, so an empty path leaves nothing under the marker and
            // does not count an item.
            if (string.IsNullOrEmpty(media.Path))
            {
                Debug.LogError("Error Media path empty" + media);
                return;
            }

            GameObject arobject = assetLoader.LoadFromFile(media.GetLocalPath(),options);

            // Non-Poly models are placed at the marker's origin with unit scale and then resized
            // to fit a unit cube.
            if (!media.IsPolyGoogleMedia())
            {
                arobject.transform.parent = markerTargetGO.transform;
                arobject.transform.localPosition = new Vector3(0.0f, 0f, 0f);
                arobject.transform.localScale = new Vector3(1f, 1f, 1f);

                ResizeAndRecenterMeshToUnit(arobject);
            }
            else
            {
                // A Poly model gets an intermediate parent at the `ExtraInfo` position. The model
                // keeps its own scale and rotation inside that parent, and any infinite spin turns
                // the parent about its own pivot.
                GameObject MarkerParent = new GameObject("PolyObjectParent");
                MarkerParent.transform.SetParent(markerTargetGO.transform);
                MarkerParent.transform.localPosition = media.ExtraInfo.Position.ToVector3();
                MarkerParent.transform.localScale = Vector3.one;
                MarkerParent.transform.localRotation = Quaternion.identity;

                arobject.transform.SetParent(MarkerParent.transform);
                arobject.transform.localPosition = Vector3.zero;
                arobject.transform.localScale = media.ExtraInfo.Scale.ToVector3();
                arobject.transform.localRotation = media.ExtraInfo.Rotation.ToQuaternion();

                if (media.ExtraInfo.InfiniteRotation)
                    AddObjToInfRotate(MarkerParent, media.ExtraInfo);
            }

            // Loaded content starts hidden, with every renderer disabled, until other code turns
            // the renderers back on.
            DisableRenderer(arobject);
            InitializedItem++;
        }
    }

    /// <summary>
    /// Resize a gameobject to fit it on a 1x1x1 cube.
    /// </summary>
    /// <param name="t">The gameObject to resize/recenter.</param>
    private void ResizeAndRecenterMeshToUnit(GameObject t)
    {
        // Each mesh filter is handled on its own. Meshes whose world-bounds center lies within 4
        // units of the world origin are left alone. The others are scaled so their largest side
        // becomes 1, moved back by the scaled center and raised by half their scaled height.
        MeshFilter[] allMeshes = t.GetComponentsInChildren<MeshFilter>();
        if (allMeshes.Length == 0)
            return;  //no meshes to adjust

        foreach (MeshFilter filter in allMeshes)
        {
            Mesh mesh = filter.sharedMesh;

            // `Renderer.bounds` is a world-space box taken from the first renderer on the filter's
            // object or its children.
            Bounds bounds = filter.gameObject.GetComponentInChildren<Renderer>().bounds;

            Vector3 meshCenter = bounds.center;

            if (meshCenter.magnitude < 4)
                continue; //Properly placed already.

            // `maxM` becomes the largest side of the box, for example 4 for a size of (4, 2, 1).
            float maxM = bounds.size.x;

            if (maxM < bounds.size.y)
                maxM = bounds.size.y;
            if (maxM < bounds.size.z)
                maxM = bounds.size.z;

            //determine the mesh-to-parent offset
            Vector3 meshCenter2 = new Vector3(0.0f, (bounds.size.y / 2), 0.0f); //Represents the Offset necessary to set the mesh on top of the parent anchor.

            //don't touch scale if no need to.
            if (Mathf.Abs(1 - maxM) < 0.2f) // For a very subtle resizing, don't perform anything. (Mathf.Abs represents absolute values).
                return;

            // With size (4, 2, 1) and center (5, 0, 0), scaling is 0.25. The object then moves by
            // (-1.25, 0, 0) and rises by (0, 0.25, 0).
            float scaling = 1.0f / maxM;

            //rescale the mesh AND the mesh center
            var vertices = mesh.vertices;
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] *= scaling;

            // The vertices of the shared mesh are rewritten, so every object that uses this mesh
            // gets the new size.
            mesh.vertices = vertices;
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();

            //Center the meshes
            filter.gameObject.transform.position -= meshCenter * scaling;

            //Rise the meshes on top od the parent anchor
            filter.gameObject.transform.position += meshCenter2 * scaling;
        }

        return;
    }
    
    public void AddObjToInfRotate(GameObject Model, Media3DInfos infos)
    {
        ObjContainer objectMedia = new ObjContainer()
        {
            Object = Model,
            Infos = infos
        };

        MarkersObjectsToRotate.Add(objectMedia);
    }

    private void Update()
    {
        foreach(ObjContainer objectMedia in MarkersObjectsToRotate)
        {
            // Turns in local space by `0.05 * SpeedRotation` degrees each frame, not each second;
            // a speed of 20 gives 1 degree per frame.
            objectMedia.Object.transform.Rotate(objectMedia.Infos.AxisRotation.ToVector3(),0.05f * objectMedia.Infos.SpeedRotation);
        }
    }

    private void loadImage(Media media, int markerTarget,Position pos)
    {
        GameObject newMarkerTarget = markers[markerTarget];

        GameObject plane = GameObject.CreatePrimitive(PrimitiveType.Quad);
        plane.transform.parent = newMarkerTarget.transform;
        plane.transform.localPosition = new Vector3(0.0f, 0f, 0f);
        plane.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // Turns the quad half a turn about its own up axis, so its visible face points the other
        // way along the marker's local z.
        plane.transform.RotateAround(plane.transform.position, plane.transform.up, 180.0f);

        // Assigning `.material` makes a per-quad material copy, so changing the shader or texture
        // does not affect other quads.
        plane.GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");

        if (media.IsImageGIF())
        {
            UniGifImage gif = plane.AddComponent<UniGifImage>();

            gif.m_Material = plane.GetComponent<Renderer>().material;
            // `Start` is called by hand so the GIF component is set up before `LoadFromMedia` runs
            // in the same frame.
            gif.Start();
            gif.LoadFromMedia(media);

            // Keeps the longer side at 0.1. For a 200x100 GIF the ratio is 2, so y becomes
            // 0.1*100/200 = 0.05. For 100x200, x becomes 0.05. Square GIFs keep 0.1 on both sides.
            float deltaSize = 1f * gif.width / gif.height;

            if (deltaSize > 1)
            {
                float dY = plane.transform.localScale.x * gif.height / gif.width;
                plane.transform.localScale = new Vector3(plane.transform.localScale.x, dY, plane.transform.localScale.z);
            }
            else if (deltaSize < 1)
            {
                float dX = plane.transform.localScale.y * gif.width / gif.height;
                plane.transform.localScale = new Vector3(dX, plane.transform.localScale.y, plane.transform.localScale.z);
            }

            gif.Play();
        }
        else
        {
            byte[] bytes = File.ReadAllBytes(media.GetLocalPath());
            // The 2x2 size is only a placeholder; `LoadImage` resizes the texture to the decoded
            // image.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);

            plane.GetComponent<Renderer>().material.mainTexture = texture;
        }

        DisableRenderer(plane);
        InitializedItem++;
    }

    private void loadPolyGoogle(Media media, int markerTarget, Position pos)
    {
        // Drops the first seven characters of `WebPath`; the rest is passed to `PolyController` as
        // the asset id.
        string id = media.WebPath.Remove(0, 7);

        mPolyController.AddPolyRequest(markers[markerTarget].transform, id, media);

        // Counted right after the request is handed to `PolyController`, not when the asset
        // arrives.
        InitializedItem++;
    }

    /// <summary>
    /// Turns off every renderer on the object and under it, so loaded content stays invisible.
    /// </summary>
    public static void DisableRenderer(GameObject obj)
    {
        IEnumerable<Renderer> rends = obj.GetComponentsInChildren<Renderer>();
        rends.Concat(obj.GetComponents<Renderer>());

        foreach (Renderer r in rends)
        {
            r.enabled = false;
        }
    }

    public void OnTrackingFound(int id)
    {
        // Ids outside 1 to 29 are ignored.
        if (id <= 0 || id >= 30) return;

        List<ObjContainer> markerInfos = MarkersObjectsToRotate.Where(markerInfo => markerInfo.Infos.Id == id).ToList();

        if (markerInfos.Count == 0) {
            return;
        }

        // Only markers that have a rotating Poly model are found here. The first match decides
        // which light is on, and a type that is neither FLOOR nor WALL turns both lights off.
        LightFloor.SetActive(markerInfos.First().Infos.Type == MarkerPositionType.FLOOR);
        LightWall.SetActive(markerInfos.First().Infos.Type == MarkerPositionType.WALL);
    }

    /// <summary>
    /// Unhooks the data-ready handler and stops any marker loading still in progress.
    /// </summary>
    private void OnDisable()
    {
        EventStarter.GetInstance().OnDataReady -= SetupArMediaLoader;

        StopAllCoroutines();
    }
}
