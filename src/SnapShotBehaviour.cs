using System.Collections;
using UnityEngine;

/// <summary>
/// On the main camera: reads an area of the screen at the end of the frame, scaled to a size.
/// </summary>
public class SnapShotBehaviour : MonoBehaviour
{
    private Texture2D mSnapShot;
    private bool mReady = false;

    public void TakeSnapShot(Vector2 size, Rect area)
    {
        mReady = false;
        StartCoroutine(ReadScreen(size, area));
    }

    IEnumerator ReadScreen(Vector2 size, Rect area)
    {
        // The frame must be drawn before its pixels can be read.
        yield return new WaitForEndOfFrame();

        Texture2D texture = new Texture2D((int)area.width, (int)area.height);
        texture.ReadPixels(area, 0, 0);
        texture.Apply();
        UIUtility.TextureScaler.scale(texture, (int)size.x, (int)size.y, FilterMode.Bilinear);

        mSnapShot = texture;
        mReady = true;
    }

    public bool IsSnapShotReady()
    {
        return mReady;
    }

    public Texture2D GetSnapShot()
    {
        return mSnapShot;
    }
}
