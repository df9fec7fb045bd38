/*
 * Two work items that parse a JSON response, one for an asset list and one for a single asset, and
 * hand the result to a callback. Each keeps the response and callback from its constructor.
 * BackgroundWork runs the parse through PolyClient and stores the status and parsed result in
 * fields. PostWork then passes both to the callback, so it relies on BackgroundWork having run
 * first.
 */
using Newtonsoft.Json.Linq;
using System;
using PolyToolkitInternal.model.util;
using UnityEngine;
using UnityEngine.Networking;
using PolyToolkit;
using UnityEngine.XR;

namespace PolyToolkitInternal.api_clients.poly_client
{
    public class ParseAssetsBackgroundWork : BackgroundWork {

        private string response;
        private PolyStatus status;
        private Action<PolyStatus, PolyListAssetsResult> callback;
        private PolyListAssetsResult polyListAssetsResult;

        public ParseAssetsBackgroundWork(string response,
            Action<PolyStatus, PolyListAssetsResult> callback) {
            this.response = response;
            this.callback = callback;
        }

        public void BackgroundWork() {
            status = PolyClient.ParseReturnedAssets(response, out polyListAssetsResult);
        }

        public void PostWork() {
            callback(status, polyListAssetsResult);
        }
    }

    public class ParseAssetBackgroundWork : BackgroundWork {

        private string response;
        private Action<PolyStatus, PolyAsset> callback;
        private PolyStatus status;
        private PolyAsset polyAsset;

        public ParseAssetBackgroundWork(string response,
            Action<PolyStatus, PolyAsset> callback) {
            this.response = response;
            this.callback = callback;
        }

        public void BackgroundWork() {
            // JObject.Parse throws on malformed JSON, whereas the list parser receives the raw
            // string.
            status = PolyClient.ParseAsset(JObject.Parse(response), out polyAsset);
        }

        public void PostWork() {
            callback(status, polyAsset);
        }
    }
}
