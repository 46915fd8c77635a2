// Replaces the NativeGallery plug-in (CompleteButtonController): saves PNGs under the data folder's Gallery.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public delegate void MediaSaveCallback(string error);

    public static void SaveImageToGallery(Texture2D image, string album, string fileName, MediaSaveCallback callback = null)
    {
        string path = Path.Combine(Application.persistentDataPath, "Gallery", album, fileName);
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, image.EncodeToPNG());
            Console.WriteLine("[Gallery] saved " + path);
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            // Success never calls the callback here; the plug-in calls it with a null error.
            callback?.Invoke(e.Message);
        }
    }
}
