// Stands in for VoxelBusters' Native Plugins (device gallery, popover, share sheet). A device
// stand-in: the gallery is a folder, the share sheet is logged and reported CLOSED at once.
using System;
using System.IO;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED }

    public class SocialShareSheet
    {
        public string Text;
        public string ImagePath;
        public void AttachImageAtPath(string path) { ImagePath = path; }
    }

    public static class NPBinding
    {
        public static readonly MediaLibrary MediaLibrary = new MediaLibrary();
        public static readonly UI UI = new UI();
        public static readonly Sharing Sharing = new Sharing();
    }

    public class MediaLibrary
    {
        public void SaveImageToGallery(byte[] image, Action<bool> onCompletion)
        {
            string dir = Application.persistentDataPath + "/Gallery";
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "IMG_" + Directory.GetFiles(dir).Length.ToString("D4") + ".jpg");
            File.WriteAllBytes(file, image);
            Debug.Log("Gallery: saved " + file);
            if (onCompletion != null) onCompletion(true);
        }
    }

    public class UI
    {
        // Places an iPad popover; nothing to do here.
        public void SetPopoverPointAtLastTouchPosition() { }
    }

    public class Sharing
    {
        public void ShowView(SocialShareSheet sheet, Action<eShareResult> onCompletion)
        {
            Debug.Log("Share sheet: " + sheet.Text + (sheet.ImagePath != null ? " [" + sheet.ImagePath + "]" : ""));
            if (onCompletion != null) onCompletion(eShareResult.CLOSED);
        }
    }
}
