/*
 * Holds a GIF's frame list and frame folder. It decodes GIF bytes through a UniGifImage component
 * attached to a new GameObject, and Clean destroys that object.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MediaGIF
{
    public MediaGIF()
    {
        Frames = new List<MediaFrameGIF>();
    }

    [SerializeField]
    public List<MediaFrameGIF> Frames { get; set; }

    [SerializeField]
    public string FolderFrames { get; set; }

    [System.NonSerialized]
    public GameObject GifHandler;

    [System.NonSerialized]
    public UniGifImage UniGif;

    public void DecodeGIF (byte[] bytes)
    {
        GifHandler = new GameObject();
        UniGif = GifHandler.AddComponent<UniGifImage>();

        // Start is called by hand here, before the bytes are handed over.
        UniGif.Start();
        UniGif.SetGifFromBytes(bytes, false);
    }

    public void Clean()
    {
        GameObject.Destroy(GifHandler);
    }
}
