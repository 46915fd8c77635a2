// Replaces the Android permissions plug-in (CompleteButtonController): a plain device stand-in that grants and remembers.
using System;
using System.Collections.Generic;

public class AndroidPermissionCallback
{
    public readonly Action<string> OnGranted, OnDenied, OnDeniedAndDontAskAgain;

    public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied, Action<string> onDeniedAndDontAskAgain)
    {
        OnGranted = onGranted;
        OnDenied = onDenied;
        OnDeniedAndDontAskAgain = onDeniedAndDontAskAgain;
    }
}

public static class AndroidPermissionsManager
{
    static readonly HashSet<string> granted = new HashSet<string>();
    static string device;
    public static bool DenyRequests;

    /// <summary>
    /// Grants belong to one install: a new data folder starts with none.
    /// </summary>
    static HashSet<string> Granted
    {
        get
        {
            if (device != UnityEngine.Application.persistentDataPath)
            {
                device = UnityEngine.Application.persistentDataPath;
                granted.Clear();
            }
            return granted;
        }
    }

    public static bool IsPermissionGranted(string permission) => Granted.Contains(permission);

    /// <summary>
    /// Every request is granted at once unless DenyRequests is set, and OnDeniedAndDontAskAgain is
    /// never called; on a device the user answers a system dialog.
    /// </summary>
    public static void RequestPermission(string[] permissions, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissions)
        {
            if (DenyRequests)
            {
                Console.WriteLine("[Permission] denied " + permission);
                callback?.OnDenied?.Invoke(permission);
                continue;
            }
            Granted.Add(permission);
            Console.WriteLine("[Permission] granted " + permission);
            callback?.OnGranted?.Invoke(permission);
        }
    }
}
