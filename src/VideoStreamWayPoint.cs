using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Video of a waypoint page, streamed by the VideoPlayer from its url.
/// </summary>
public class VideoStreamWayPoint : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer Player;

    public void SetUrl(string url, bool autoplay)
    {
        Player.Stop();
        Player.url = url;
        if (autoplay)
            Player.Play();
    }

    public void Stop()
    {
        Player.Stop();
    }
}
