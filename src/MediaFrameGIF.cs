/*
 * Serializable record of one GIF frame: its texture file and delay.
 */
using UnityEngine;

[System.Serializable]
public class MediaFrameGIF {

    public MediaFrameGIF()
    {
    }

    public string TextureFile { get; set; }

    public float DelayFrame { get; set; }

}
