// Stand-in for the NativeGallery plugin: the photo picker returns the image file the host names, and saved images go under the data folder.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public delegate void MediaPickCallback(string path);

    public delegate void MediaSaveCallback(string path);

    private static bool s_PickerBusy;

    public static bool IsMediaPickerBusy()
    {
        return s_PickerBusy;
    }

    // The pick is answered at once: the host's gallery image, or null (cancelled) when there is none.
    public static void GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", bool clip = false)
    {
        s_PickerBusy = true;
        string path = EngineHost.GalleryImage;
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            path = null;
        }
        try
        {
            callback(path);
        }
        finally
        {
            s_PickerBusy = false;
        }
    }

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true)
    {
        if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        texture.name = Path.GetFileNameWithoutExtension(imagePath);
        return texture.LoadImage(File.ReadAllBytes(imagePath)) ? texture : null;
    }

    // Writes the image as PNG to {persistentDataPath}/{album}/, with {0} in the file name numbered so nothing is overwritten.
    public static void SaveImageToGallery(Texture2D image, string album, string filenameFormatted, MediaSaveCallback callback = null)
    {
        string folder = Path.Combine(Application.persistentDataPath, album);
        Directory.CreateDirectory(folder);
        string path;
        int index = 1;
        do
        {
            path = Path.Combine(folder, string.Format(filenameFormatted, index++));
        }
        while (File.Exists(path) && filenameFormatted.Contains("{0}"));
        File.WriteAllBytes(path, image.EncodeToPNG());
        if (callback != null)
        {
            callback(path);
        }
    }
}
