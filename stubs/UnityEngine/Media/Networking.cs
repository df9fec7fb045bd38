// Stands in for Unity's web API (UnityEngine.Networking.UnityWebRequest and its handlers, WWW,
// WWWForm) on System.Net.Http.HttpClient. A request runs in the background from SendWebRequest;
// the frame loop's network phase finishes it in a later frame (see WebRequests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    // Requests in flight. Once per frame: wait (real time, up to 30 s) for the ones sent in an
    // earlier frame and finish them; the ones sent this frame are finished next frame.
    static class WebRequests
    {
        /// <summary>
        /// Imitates UnityWebRequest, WWW and WWWForm over HttpClient. SendWebRequest starts a
        /// background task and queues the request in this list; the frame loop's network phase, a
        /// frame later, blocks until those tasks end and then calls Complete, which copies the
        /// task's private results into the public properties and finishes the async operation.
        /// Requests queued in the current frame wait for the next phase, and a reset clears the
        /// list.
        /// </summary>
        static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();

        static WebRequests()
        {
            StandIn.NetworkPhase += Phase;
            StandIn.ResetPhase += pending.Clear;
        }

        internal static void Add(UnityWebRequest r) => pending.Add(r);

        static void Phase()
        {
            List<UnityWebRequest> due = pending.Where(r => r.sentInFrame < Loop.frame).ToList();
            if (due.Count == 0) return;
            Task.WaitAll(due.Select(r => r.task).ToArray(), TimeSpan.FromSeconds(30));
            foreach (UnityWebRequest r in due)
            {
                pending.Remove(r);
                try { r.Complete(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        string u;
        byte[] body, got;
        string contentType, failure;
        long code;
        bool netFailed;
        internal Task task;
        internal int sentInFrame;
        UnityWebRequestAsyncOperation op;

        public string method;
        public DownloadHandler downloadHandler;
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }
        /// <summary>
        /// Only 0 or 1 is given, with the jump at completion, where Unity reports fractional
        /// progress while the body downloads.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;

        // As Unity, an address with no scheme is taken as http.
        public string url { get { return u; } set { u = value.Contains("://") ? value : "http://" + value; } }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler = null, UploadHandler uploadHandler = null)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            body = uploadHandler?.data;
        }

        // Only Content-Type is kept: the one header the game sets.
        public void SetRequestHeader(string name, string value)
        {
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = value;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer());

        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer());
            byte[] d = form.data;
            if (d.Length > 0) { r.body = d; r.contentType = form.headers["Content-Type"]; }
            return r;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            sentInFrame = Loop.frame;
            task = Task.Run(Run);
            WebRequests.Add(this);
            return op;
        }

        // Background part: fills private fields only; Complete publishes them on the frame loop.
        async Task Run()
        {
            try
            {
                if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    got = File.ReadAllBytes(new Uri(u).LocalPath);   // not HTTP: responseCode stays 0
                else
                {
                    HttpRequestMessage m = new HttpRequestMessage(new HttpMethod(method), u);
                    if (body != null)
                    {
                        m.Content = new ByteArrayContent(body);
                        if (contentType != null) m.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (HttpResponseMessage res = await client.SendAsync(m))
                    {
                        code = (long)res.StatusCode;
                        got = await res.Content.ReadAsByteArrayAsync();
                        if (code >= 400) failure = "HTTP/1.1 " + code + " " + res.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                netFailed = true;
                // Unity's words for a host it cannot reach; other failures keep their message.
                failure = !(e is HttpRequestException) ? e.Message : e.InnerException is SocketException se
                    && se.SocketErrorCode == SocketError.HostNotFound ? "Cannot resolve destination host" : "Cannot connect to destination host";
            }
        }

        internal void Complete()
        {
            // A task still running after the phase's 30-second wait fails here as "Request
            // timeout"; Unity's default timeout is zero, meaning it keeps waiting.
            if (!task.IsCompleted) { netFailed = true; failure = "Request timeout"; got = null; code = 0; }
            responseCode = code;
            isNetworkError = netFailed;
            error = failure;
            if (downloadHandler != null) downloadHandler.bytes = netFailed ? null : got ?? new byte[0];
            isDone = true;
            op.Finish();
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which frees the native request and its handlers.
        /// </summary>
        public void Dispose() { }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public virtual string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;

        // Decoded on first use; data that is not an image gives null.
        public Texture2D texture
        {
            get
            {
                if (tex == null && bytes != null) { Texture2D t = new Texture2D(2, 2); if (t.LoadImage(bytes)) tex = t; }
                return tex;
            }
        }

        // The cast throws InvalidCastException for a request with another handler, as Unity does.
        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string url;
        readonly AudioType type;
        AudioClip clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType) { this.url = url; type = audioType; }

        // As Unity, an audio handler gives no text.
        public override string text => throw new NotSupportedException("String access is not supported for audio clips");

        public AudioClip audioClip => clip ?? (bytes == null ? null : clip = AudioClip.FromData(bytes, type, Path.GetFileNameWithoutExtension(url)));

        public static AudioClip GetContent(UnityWebRequest www) => ((DownloadHandlerAudioClip)www.downloadHandler).audioClip;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture());
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest(uri, "GET", new DownloadHandlerAudioClip(uri, audioType));
    }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest req;

        public WWW(string url) { req = UnityWebRequest.Get(url); req.SendWebRequest(); }

        public override bool keepWaiting => !req.isDone;
        public bool isDone => req.isDone;
        public string url => req.url;
        public byte[] bytes => isDone && req.downloadHandler.data != null ? req.downloadHandler.data : new byte[0];
        public string text => isDone && req.downloadHandler.text != null ? req.downloadHandler.text : "";

        // WWW words an HTTP failure as "404 Not Found".
        public string error => !isDone ? null : req.isNetworkError ? req.error : req.isHttpError ? req.error.Substring("HTTP/1.1 ".Length) : null;

        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) { if (isDone) tex.LoadImage(bytes); }
        public void Dispose() => req.Dispose();
    }

    // Fields are sent urlencoded until binary data is added, then as multipart/form-data.
    public class WWWForm
    {
        readonly List<(string name, byte[] value, string file, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value), null, "text/plain; charset=\"utf-8\""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.value)))));
                MemoryStream s = new MemoryStream();
                void W(string t) { byte[] b = Encoding.UTF8.GetBytes(t); s.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\nContent-Type: " + f.mime + "\r\nContent-disposition: form-data; name=\"" + f.name + "\"");
                    W((f.file == null ? "" : "; filename=\"" + f.file + "\"") + "\r\n\r\n");
                    s.Write(f.value, 0, f.value.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return s.ToArray();
            }
        }
    }
}
