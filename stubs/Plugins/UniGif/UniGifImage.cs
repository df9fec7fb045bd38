// Stands in for UniGif's UniGifImage (an animated GIF player component). Frames are decoded with
// StbImageSharp (whole composited canvas per frame), or loaded from the frame
// files a Media lists in GIFInfo. Once playing, Update steps through the frames by their delays
// in simulated time, looping, and shows each on m_Image (as a sprite) and/or m_Material.
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;
using UnityEngine.UI;

public class UniGifImage : MonoBehaviour
{
    public Image m_Image;
    public Material m_Material;
    public int width, height;
    public readonly List<Texture2D> Frames = new List<Texture2D>();
    public readonly List<float> Delays = new List<float>(); // seconds
    private Sprite[] sprites = new Sprite[0];
    private int index;
    private float timer;
    private bool playing;

    // Called by hand right after AddComponent, then again by the engine: it must keep what is loaded.
    public void Start()
    {
        if (m_Image == null && m_Material == null) m_Image = GetComponent<Image>();
    }

    public void SetGifFromBytes(byte[] bytes, bool autoPlay)
    {
        Decode(bytes, "gif");
        Loaded(autoPlay);
    }

    public void LoadFromMedia(Media media)
    {
        MediaGIF info = media.GIFInfo;
        if (info == null || info.Frames == null || info.Frames.Count == 0)
        {
            Decode(File.ReadAllBytes(media.GetLocalPath()), Path.GetFileName(media.GetLocalPath()));
        }
        else
        {
            Clear();
            foreach (MediaFrameGIF f in info.Frames)
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(info.FolderFrames == null ? f.TextureFile : Path.Combine(info.FolderFrames, f.TextureFile)));
                tex.name = Path.GetFileName(f.TextureFile);
                Frames.Add(tex);
                Delays.Add(f.DelayFrame);
            }
            width = Frames[0].width;
            height = Frames[0].height;
        }
        Loaded(false);
    }

    public void Play()
    {
        playing = Frames.Count > 0;
    }

    private void Decode(byte[] bytes, string name)
    {
        Clear();
        foreach (AnimatedFrameResult f in ImageResult.AnimatedGifFramesFromStream(new MemoryStream(bytes), ColorComponents.RedGreenBlueAlpha))
        {
            width = f.Width;
            height = f.Height;
            var px = new Color32[width * height];
            for (int y = 0; y < height; y++) // GIF rows go top down, a texture's bottom up
                for (int x = 0, i = ((height - 1 - y) * width) * 4; x < width; x++, i += 4)
                    px[y * width + x] = new Color32(f.Data[i], f.Data[i + 1], f.Data[i + 2], f.Data[i + 3]);
            var tex = new Texture2D(width, height);
            tex.SetPixels32(px);
            tex.Apply();
            tex.name = name + "#" + Frames.Count;
            Frames.Add(tex);
            Delays.Add(f.DelayInMs / 1000f);
        }
    }

    private void Clear()
    {
        Frames.Clear();
        Delays.Clear();
        playing = false;
    }

    private void Loaded(bool autoPlay)
    {
        sprites = new Sprite[Frames.Count];
        index = 0;
        timer = 0;
        if (Frames.Count > 0) Show();
        playing = autoPlay && Frames.Count > 0;
    }

    // A delay of 0 (or 0.01 s) plays as 0.1 s, as browsers do.
    private float Delay(int i) { return Delays[i] <= 0.01f ? 0.1f : Delays[i]; }

    private void Show()
    {
        Texture2D tex = Frames[index];
        if (m_Material != null) m_Material.mainTexture = tex;
        if (m_Image != null)
        {
            if (sprites[index] == null)
            {
                sprites[index] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                sprites[index].name = tex.name;
            }
            m_Image.sprite = sprites[index];
        }
    }

    void Update()
    {
        if (!playing || Frames.Count < 2) return;
        int shown = index;
        timer += Time.deltaTime;
        while (timer >= Delay(index))
        {
            timer -= Delay(index);
            index = (index + 1) % Frames.Count;
        }
        if (index != shown) Show();
    }
}
