// Stands in for Poly Toolkit's PolyClient response parsing (the asset JSON shape is in PolyApi.cs).
using System;
using Newtonsoft.Json.Linq;
using PolyToolkit;

namespace PolyToolkitInternal.api_clients.poly_client
{
    public static class PolyClient
    {
        public static PolyStatus ParseReturnedAssets(string response, out PolyListAssetsResult polyListAssetsResult)
        {
            polyListAssetsResult = null;
            JObject result;
            try { result = JObject.Parse(response); }
            catch (Exception e) { return PolyStatus.Error("Bad response: " + e.Message); }
            if (result["error"] != null) return PolyStatus.Error((string)result["error"]["message"] ?? "Error response");
            var list = new PolyListAssetsResult { nextPageToken = (string)result["nextPageToken"] };
            foreach (JToken item in (result["assets"] as JArray) ?? new JArray())
            {
                PolyAsset asset;
                PolyStatus status = ParseAsset(item as JObject, out asset);
                if (!status.ok) return status;
                list.assets.Add(asset);
            }
            list.totalSize = (int?)result["totalSize"] ?? list.assets.Count;
            polyListAssetsResult = list;
            return PolyStatus.Success();
        }

        public static PolyStatus ParseAsset(JObject asset, out PolyAsset polyAsset)
        {
            polyAsset = null;
            if (asset == null || asset["name"] == null) return PolyStatus.Error("Asset has no name");
            polyAsset = new PolyAsset
            {
                name = (string)asset["name"],
                displayName = (string)asset["displayName"],
                authorName = (string)asset["authorName"],
                description = (string)asset["description"]
            };
            foreach (JToken f in (asset["formats"] as JArray) ?? new JArray())
            {
                PolyFormatType type;
                JToken root = f["root"];
                polyAsset.formats.Add(new PolyFormat
                {
                    formatType = Enum.TryParse((string)f["formatType"], out type) ? type : PolyFormatType.UNKNOWN,
                    root = root == null ? null : new PolyFile { relativePath = (string)root["relativePath"], url = (string)root["url"] }
                });
            }
            return PolyStatus.Success();
        }
    }
}
