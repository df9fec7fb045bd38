using System.IO;
using UnityEngine;

/// <summary>
/// Image helpers for the UI: medias' local files as textures and sprites, texture cuts, scaling,
/// watermarks and JPG files.
/// </summary>
public static class UIUtility
{
    public static Texture2D LoadTexture2DFromMedia(Media media)
    {
        // The 2x2 size is a placeholder; LoadImage resizes the texture to the image.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(media.GetLocalPath()));
        return texture;
    }

    public static Sprite LoadImageFromMedia(Media media)
    {
        Texture2D texture = LoadTexture2DFromMedia(media);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprite.name = media.Name;
        return sprite;
    }

    /// <summary>
    /// Copy of the rect's pixels (e.g. a sprite's area of its atlas) in a new texture.
    /// </summary>
    public static Texture2D GetSubTexture(Texture2D texture, Rect rect)
    {
        Texture2D result = new Texture2D((int)rect.width, (int)rect.height);
        result.SetPixels(texture.GetPixels((int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height));
        result.Apply();
        return result;
    }

    /// <summary>
    /// Blends the mark (by its alpha) into the photo's bottom right corner, in place.
    /// </summary>
    public static Texture2D AddWatermark(Texture2D photo, Texture2D mark)
    {
        const int margin = 10;
        int left = Mathf.Max(0, photo.width - mark.width - margin);
        int bottom = margin;
        Color[] pixels = photo.GetPixels();
        Color[] markPixels = mark.GetPixels();
        for (int y = 0; y < mark.height && bottom + y < photo.height; y++)
        {
            for (int x = 0; x < mark.width && left + x < photo.width; x++)
            {
                Color over = markPixels[y * mark.width + x];
                int i = (bottom + y) * photo.width + left + x;
                Color blended = Color.Lerp(pixels[i], over, over.a);
                blended.a = 1;
                pixels[i] = blended;
            }
        }
        photo.SetPixels(pixels);
        photo.Apply();
        return photo;
    }

    /// <summary>
    /// Writes the texture as a JPG file, making its folder first when createFolder is set.
    /// </summary>
    public static void SaveTextureToFile(string path, Texture2D texture, bool createFolder)
    {
        string folder = Path.GetDirectoryName(path);
        if (createFolder && !string.IsNullOrEmpty(folder))
            Directory.CreateDirectory(folder);
        File.WriteAllBytes(path, texture.EncodeToJPG(100));
    }

    public static class TextureScaler
    {
        /// <summary>
        /// Resizes the texture in place: point sampling for FilterMode.Point, bilinear otherwise.
        /// </summary>
        public static void scale(Texture2D texture, int width, int height, FilterMode mode)
        {
            int sourceWidth = texture.width, sourceHeight = texture.height;
            Color[] source = texture.GetPixels();
            Color[] pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                // Pixel centres of the new size mapped onto the old one.
                float v = Mathf.Clamp((y + 0.5f) * sourceHeight / height - 0.5f, 0, sourceHeight - 1);
                for (int x = 0; x < width; x++)
                {
                    float u = Mathf.Clamp((x + 0.5f) * sourceWidth / width - 0.5f, 0, sourceWidth - 1);
                    if (mode == FilterMode.Point)
                    {
                        pixels[y * width + x] = source[Mathf.RoundToInt(v) * sourceWidth + Mathf.RoundToInt(u)];
                        continue;
                    }
                    int x0 = (int)u, y0 = (int)v;
                    int x1 = Mathf.Min(x0 + 1, sourceWidth - 1), y1 = Mathf.Min(y0 + 1, sourceHeight - 1);
                    Color bottom = Color.Lerp(source[y0 * sourceWidth + x0], source[y0 * sourceWidth + x1], u - x0);
                    Color top = Color.Lerp(source[y1 * sourceWidth + x0], source[y1 * sourceWidth + x1], u - x0);
                    pixels[y * width + x] = Color.Lerp(bottom, top, v - y0);
                }
            }
            texture.Resize(width, height);
            texture.SetPixels(pixels);
            texture.Apply();
        }
    }
}
