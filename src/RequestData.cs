using UnityEngine;

/// <summary>
/// What APIRequest keeps of a request so it can be rebuilt later with LoadFromData: the url (with
/// its protocol), the kind of answer expected, the encoded form body and its content type (null
/// for a GET).
/// </summary>
[System.Serializable]
public class RequestData
{
    [SerializeField]
    public string Url { get; set; }

    [SerializeField]
    public APIRequest.RequestType Type { get; set; }

    [SerializeField]
    public byte[] BytesRequested { get; set; }

    [SerializeField]
    public string ContentType { get; set; }
}
