// Stands in for Google's Poly Toolkit for Unity (namespaces PolyToolkit and PolyToolkitInternal).
// The Poly web service is gone: PolyApi.GetAsset reads "<AssetFolder>/<id>.json" (a leading
// "assets/" is dropped from the name) and hands its text through ParseAssetBackgroundWork;
// Import reads the asset's OBJ root file, "<AssetFolder>/<root.relativePath>" (root.url when no
// relativePath), with TriLib's OBJ reader. Callbacks run before the call returns; failures come
// back as a status that is not ok, with errorMessage. The asset JSON:
//   { "name": "assets/<id>", "displayName": "Chair", "authorName": "Ann", "description": "...",
//     "formats": [ { "formatType": "OBJ", "root": { "relativePath": "chair.obj", "url": "chair.obj" } } ] }
// A list response (PolyClient.ParseReturnedAssets): { "assets": [ <asset>... ], "totalSize": 1,
// "nextPageToken": "..." }; a response with "error": { "message": "..." } is an error.
using System;
using System.Collections.Generic;
using System.IO;
using PolyToolkitInternal.api_clients.poly_client;
using UnityEngine;

namespace PolyToolkit
{
    public class PolyAuthConfig { }
    public class PolyCacheConfig { }

    public struct PolyStatus
    {
        public bool ok;
        public string errorMessage;
        public static PolyStatus Success() { return new PolyStatus { ok = true }; }
        public static PolyStatus Error(string message) { return new PolyStatus { errorMessage = message }; }
        public override string ToString() { return ok ? "OK" : "ERROR: " + errorMessage; }
    }

    public class PolyStatusOr<T>
    {
        public PolyStatusOr(T value) { Status = PolyStatus.Success(); Value = value; }
        public PolyStatusOr(PolyStatus status) { Status = status; }
        public PolyStatus Status { get; private set; }
        public T Value { get; private set; }
        public bool Ok { get { return Status.ok; } }
    }

    public enum PolyFormatType { UNKNOWN, OBJ, GLTF, GLTF_2, FBX, BLOCKS, TILT }

    public class PolyFile
    {
        public string relativePath, url;
    }

    public class PolyFormat
    {
        public PolyFormatType formatType;
        public PolyFile root;
    }

    public class PolyAsset
    {
        public string name, displayName, authorName, description;
        public List<PolyFormat> formats = new List<PolyFormat>();
        public PolyFormat GetFormatIfExists(PolyFormatType type) { return formats.Find(f => f.formatType == type); }
        public override string ToString() { return name + " (" + displayName + " by " + authorName + ")"; }
    }

    public class PolyListAssetsResult
    {
        public List<PolyAsset> assets = new List<PolyAsset>();
        public int totalSize;
        public string nextPageToken;
    }

    public struct PolyImportOptions
    {
        public static PolyImportOptions Default() { return new PolyImportOptions(); }
    }

    public class PolyImportResult
    {
        public GameObject gameObject;
    }

    public static class PolyApi
    {
        // Where assets are read from; null means Application.persistentDataPath + "/poly".
        public static string AssetFolder;

        private static string Folder { get { return AssetFolder ?? Application.persistentDataPath + "/poly"; } }

        public static void Init(PolyAuthConfig authConfig = null, PolyCacheConfig cacheConfig = null) { }

        public static void GetAsset(string name, Action<PolyStatusOr<PolyAsset>> callback)
        {
            PolyStatusOr<PolyAsset> result = null;
            try
            {
                string id = name.StartsWith("assets/") ? name.Substring(7) : name;
                var work = new ParseAssetBackgroundWork(File.ReadAllText(Path.Combine(Folder, id + ".json")),
                    (status, asset) => result = status.ok ? new PolyStatusOr<PolyAsset>(asset) : new PolyStatusOr<PolyAsset>(status));
                work.BackgroundWork();
                work.PostWork();
            }
            catch (Exception e)
            {
                result = new PolyStatusOr<PolyAsset>(PolyStatus.Error(e.Message));
            }
            callback(result);
        }

        public static void Import(PolyAsset asset, PolyImportOptions options, Action<PolyAsset, PolyStatusOr<PolyImportResult>> callback)
        {
            PolyStatusOr<PolyImportResult> result;
            PolyFormat obj = asset.GetFormatIfExists(PolyFormatType.OBJ);
            if (obj == null || obj.root == null)
                result = new PolyStatusOr<PolyImportResult>(PolyStatus.Error("No OBJ format in " + asset.name));
            else
            {
                try
                {
                    GameObject go = TriLib.AssetLoader.ReadObj(Path.Combine(Folder, obj.root.relativePath ?? obj.root.url));
                    go.name = asset.displayName ?? go.name;
                    result = new PolyStatusOr<PolyImportResult>(new PolyImportResult { gameObject = go });
                }
                catch (Exception e)
                {
                    result = new PolyStatusOr<PolyImportResult>(PolyStatus.Error(e.Message));
                }
            }
            callback(asset, result);
        }
    }
}

namespace PolyToolkitInternal
{
    // Work done off the main thread (BackgroundWork), then its result delivered on it (PostWork).
    public interface BackgroundWork
    {
        void BackgroundWork();
        void PostWork();
    }
}

namespace PolyToolkitInternal.model.util { }
