using UnityEngine;
using UnityEngine.Networking;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Debug = UnityEngine.Debug; // ignore this annoying unity debug

/// <summary>
/// Wraps one UnityWebRequest: build it with Get, Post, GetTexture, GetAudio or LoadFromData, then
/// Launch it (or pass autolaunch) and read the result fields once OnCompleted fires.
/// </summary>
public class APIRequest
{

    #region Object Variables
    UnityWebRequestAsyncOperation AsynOperation = null; // asyn opeartion in order to get attach event listeners
    UnityWebRequest Request = null; // webRequest depends on the url
    WWWForm Form = null; // Form if its a post Request
    bool AutoLaunch; // autolaunch request when creating the request
    bool Launched; // if the request if launched or not
    bool Completed; // if the request is completed or not

    // results
    public Texture2D Texture; // results texture if texture request
    public AudioClip Audio; // result audioclip if audioRequest
    public string Text; // text returned by the webrequest
    public byte[] Bytes; // bytes returned by the request
    public long ResponseCode; // response of the request
    public bool IsError; // is error or not

    #endregion

    public APIRequest(bool autolaunch = false)
    {
        Type = RequestType.TEXT; //text by default
        AutoLaunch = autolaunch;
        Completed = false;
    }

    #region Public Variables
    public delegate void RequestCompletedAction(APIRequest request);
    public enum RequestType { TEXTURE, AUDIO, BINARY, TEXT }; // type of the request
    #endregion

    #region Public Properties
    public string Url { get; private set; } // Url of the request
    public RequestType Type { get; set; } // Type of the request
    public RequestData Data { get; set; } // data of the request
    #endregion

    #region Events
    public event RequestCompletedAction OnCompleted;
    #endregion

    #region Open Util Methods

    /// <summary>
    /// Set the Url of the request
    /// </summary>
    /// <param name="url">url without protocol</param>
    private void SetUrl(string url)
    {
        Url = url;
        if (!Url.StartsWith("http://") && !Url.StartsWith("https://"))
            Url = AppConstants.API_URL_PROTOCOL + Url; // add the protocol for every request
    }

    /// <summary>
    /// Load the request using data class (from DATFile)
    /// </summary>
    /// <param name="data">Request data containing the information about the request</param>
    public void LoadFromData(RequestData data)
    {
        Data = data;
        Url = Data.Url;
        Type = Data.Type;

        // Unlike Get and Post, this leaves the request unlaunched even when AutoLaunch is set, so
        // the caller must call Launch.
        switch (Type)
        {
            case RequestType.TEXTURE:
                Request = UnityWebRequestTexture.GetTexture(Url);
                break;
            case RequestType.AUDIO:
                Request = UnityWebRequestMultimedia.GetAudioClip(Url, GetAudioExtension(Url));
                break;
            case RequestType.TEXT:
            case RequestType.BINARY:
                if (Data.BytesRequested == null)
                    Request = UnityWebRequest.Get(Url);
                else
                {
                    // A replayed POST sends the stored form body as it was encoded, with its type.
                    Request = new UnityWebRequest(Url, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Data.BytesRequested));
                    Request.SetRequestHeader("Content-Type", Data.ContentType);
                }
                break;
        }
    }

    /// <summary>
    /// Create the data object to store the informations of the request
    /// </summary>
    /// <param name="request">Web Request</param>
    private void LaunchWebRequest(UnityWebRequest request)
    {
        // Data is snapshot before launching so the request can be stored and rebuilt later by
        // LoadFromData; Form.data is the encoded body, null for GET.
        Data = new RequestData
        {
            Url = Url,
            Type = Type,
            BytesRequested = Form == null ? null : Form.data,
            ContentType = Form == null ? null : Form.headers["Content-Type"]
        };


        Request = request;
        if (AutoLaunch)
            Launch();
    }

    #endregion

    #region Public Singleton Methods

    /// <summary>
    /// Launch the request programmatically
    /// </summary>
    public void Launch()
    {
        // prevent launching twice
        if (Launched)
            return;

        // Launch the request
        AsynOperation = Request.SendWebRequest();
        Launched = true;

        // attach event listeners
        AsynOperation.completed += RequestCompeted;
    }

    public void Get(string url)
    {
        SetUrl(url);
        LaunchWebRequest(UnityWebRequest.Get(Url));
    }

    /// <summary>
    /// Create a GetRequest
    /// </summary>
    /// <param name="url">url without protocol</param>
    /// <returns>APIRequest object containing rquest information</returns>
    public static APIRequest GetRequest(string url, RequestCompletedAction action = null)
    {
        // The instance is created without autolaunch, so the caller must call Launch after this
        // returns; the listener is attached before that, so completion cannot be missed.
        APIRequest request = new APIRequest();
        request.Get(url);
        if (action != null) request.OnCompleted += action;
        return request;
    }

    /// <summary>
    /// Build a POST request
    /// </summary>
    /// <param name="url">url without protocol</param>
    /// <param name="form">Form containing post parameters</param>
    public void Post(string url, WWWForm form)
    {
        SetUrl(url);
        Form = form;
        LaunchWebRequest(UnityWebRequest.Post(Url, form));
    }

    /// <summary>
    /// Build a POST request
    /// </summary>
    /// <param name="url">url without protocol</param>
    /// <param name="form">Form containing post parameters</param>
    public static APIRequest PostRequest(string url, WWWForm form, RequestCompletedAction action = null)
    {
        APIRequest request = new APIRequest();
        request.Post(url, form);
        if (action != null) request.OnCompleted += action;
        return request;
    }

    /// <summary>
    /// Get a request as a byte[]
    /// </summary>
    /// <param name="url">url without protocol</param>
    public static APIRequest GetBytesRequest(string url, RequestCompletedAction action = null)
    {
        APIRequest request = new APIRequest();
        // Type has to be set before Get, because LaunchWebRequest copies Type into Data.
        request.Type = RequestType.BINARY;
        request.Get(url);
        if (action != null) request.OnCompleted += action;
        return request;
    }


    /// <summary>
    /// Build a GetRequest as a Texture
    /// </summary>
    /// <param name="url">url without protocol</param>
    public static APIRequest GetTextureRequest(string url, RequestCompletedAction action = null)
    {
        APIRequest request = new APIRequest();
        request.GetTexture(url);
        if (action != null) request.OnCompleted += action;
        return request;
    }

    /// <summary>
    /// Get a request as a Texture
    /// </summary>
    /// <param name="url">url without protocol</param>
    public void GetTexture(string url)
    {
        SetUrl(url);
        Type = RequestType.TEXTURE;
        LaunchWebRequest(UnityWebRequestTexture.GetTexture(Url));
    }

    /// <summary>
    /// Build a GetRequest as a audioClip
    /// </summary>
    /// <param name="url">url without protocol</param>
    public static APIRequest GetAudioRequest(string url, RequestCompletedAction action = null)
    {
        APIRequest request = new APIRequest();
        request.GetAudio(url);
        if (action != null) request.OnCompleted += action;
        return request;
    }

    /// <summary>
    /// Get the audio type from the url
    /// </summary>
    /// <param name="url">url of the sound file</param>
    /// <returns>Audiotype of the sound file</returns>
    private static AudioType GetAudioExtension(string url)
    {
        // The type falls back to MPEG when neither ".wav" nor ".ogg" appears anywhere in the url;
        // the check looks at the whole string, including any query part, not only the ending.
        AudioType typeExtension = AudioType.MPEG;
        if (url.ToLower().Contains(".wav"))
            typeExtension = AudioType.WAV;
        else if (url.ToLower().Contains(".ogg"))
            typeExtension = AudioType.OGGVORBIS;

        return typeExtension;
    }

    /// <summary>
    /// Get a requestAsAudioClip
    /// </summary>
    /// <param name="url">url without protocol</param>
    public void GetAudio(string url)
    {
        SetUrl(url);
        Type = RequestType.AUDIO;
        LaunchWebRequest(UnityWebRequestMultimedia.GetAudioClip(Url, GetAudioExtension(url)));
    }

    /// <summary>
    /// Contains Data the information on request
    /// </summary>
    /// <returns>string containing the description of the request result</returns>
    public override string ToString()
    {
        return string.Format("APIRequest {0}", Url) + "\n" +
            string.Format("Launched {0} Completed {1}", Launched, Completed) + "\n" +
            string.Format("isError {0}", IsError);
    }

    /// <summary>
    /// Get the downloading progress of the request
    /// </summary>
    /// <returns>value of the progress (0 starting -> 1 ending)</returns>
    public float GetProgress()
    {
        // Returns -1 before Launch, which keeps "not started" apart from the 0 to 1 download
        // progress.
        if (AsynOperation == null) return -1f;
        return AsynOperation.webRequest.downloadProgress;
    }

    #endregion

    #region Listening event completed internal Api

    /// <summary>
    /// event returned when request is completed return by unity
    /// </summary>
    private void RequestCompeted(UnityEngine.AsyncOperation obj)
    {
        // this request is completed
        Completed = true;
        // ResponseCode is read before the error check, so it is set even for failed requests; for
        // a network error with no response it is 0.
        ResponseCode = AsynOperation.webRequest.responseCode;
        IsError = false;

        // load bytes, texture request
        if (AsynOperation.webRequest.isNetworkError || AsynOperation.webRequest.isHttpError)
        {
            IsError = true;
            // Text holds the error message followed by any response body (none for audio, whose
            // handler has no text), so on error callers read the reason from Text, and Bytes,
            // Texture and Audio are left unset.
            Text = AsynOperation.webRequest.error + (AsynOperation.webRequest.downloadHandler == null || Type == RequestType.AUDIO ? string.Empty : AsynOperation.webRequest.downloadHandler.text);

            // unity callback event when the resquest is completed with an error
            if (OnCompleted != null)
                OnCompleted(this);
            return;
        }


        // get bytes of the response
        Bytes = AsynOperation.webRequest.downloadHandler.data;

        // try to get the text of the request
        if (Type != RequestType.AUDIO)
            Text = AsynOperation.webRequest.downloadHandler.text;

        // special texture and requests
        if (Type == RequestType.TEXTURE || Type == RequestType.AUDIO)
        {
            // If the handler does not match the requested type, the cast failure is swallowed and
            // Texture or Audio stays null, but OnCompleted still fires with IsError false.
            try
            {
                if (Type == RequestType.TEXTURE)
                    Texture = DownloadHandlerTexture.GetContent(AsynOperation.webRequest);
                else if (Type == RequestType.AUDIO)
                    Audio = DownloadHandlerAudioClip.GetContent(AsynOperation.webRequest);
            }
            catch (InvalidCastException) { }
        }

        // unity callback event when the resquest is completed
        if (OnCompleted != null)
            OnCompleted(this);
    }
    #endregion

}
