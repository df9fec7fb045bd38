using PolyToolkit;
using UnityEngine;

/// <summary>
/// On ArMediaLoader's object: fetches and imports Poly assets, then places each under its
/// marker in a parent set from the media's ExtraInfo, hidden until the marker is tracked.
/// </summary>
public class PolyController : MonoBehaviour
{
    public void AddPolyRequest(Transform marker, string id, Media media)
    {
        PolyApi.GetAsset("assets/" + id, assetResult =>
        {
            if (!assetResult.Ok)
            {
                Debug.LogError("Poly asset " + id + " not found: " + assetResult.Status);
                return;
            }
            PolyApi.Import(assetResult.Value, PolyImportOptions.Default(), (asset, importResult) =>
            {
                if (!importResult.Ok)
                {
                    Debug.LogError("Poly asset " + id + " not imported: " + importResult.Status);
                    return;
                }
                Place(marker, importResult.Value.gameObject, media);
            });
        });
    }

    /// <summary>
    /// As ArMediaLoader places Poly models: the parent carries the position (and any infinite
    /// rotation), the model its authored scale and rotation.
    /// </summary>
    private void Place(Transform marker, GameObject model, Media media)
    {
        Media3DInfos infos = media.ExtraInfo;

        GameObject parent = new GameObject("PolyObjectParent");
        parent.transform.SetParent(marker);
        parent.transform.localPosition = infos.Position.ToVector3();
        parent.transform.localScale = Vector3.one;
        parent.transform.localRotation = infos.ParentRotation.ToQuaternion();

        model.transform.SetParent(parent.transform);
        model.transform.localPosition = Vector3.zero;
        model.transform.localScale = infos.Scale.ToVector3();
        model.transform.localRotation = infos.Rotation.ToQuaternion();

        if (infos.InfiniteRotation)
            ArMediaLoader.GetInstance().AddObjToInfRotate(parent, infos);

        // Kept hidden until the marker is tracked.
        ArMediaLoader.DisableRenderer(model);
    }
}
