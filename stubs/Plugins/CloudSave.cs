// A plain stand-in for the cloud saved-game service behind PictureInfoMgr: a local file, answers a frame later.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class CloudSave
{
    static readonly List<Action> pending = new List<Action>();
    /// <summary>
    /// Data goes to a local cloud.sav in the data folder, not an online store, and each answer
    /// arrives on the engine's next FrameDone.
    /// </summary>
    static string FilePath => Path.Combine(Application.persistentDataPath, "cloud.sav");

    public static void Save(string data, Action<bool> onDone)
    {
        bool ok = Try(() => File.WriteAllText(FilePath, data ?? ""));
        Console.WriteLine("[Cloud] saved");
        Later(() => onDone?.Invoke(ok));
    }

    public static void Load(Action<bool, string> onDone)
    {
        string data = null;
        bool ok = File.Exists(FilePath) && Try(() => data = File.ReadAllText(FilePath));
        Console.WriteLine("[Cloud] loaded");
        Later(() => onDone?.Invoke(ok, ok ? data : null));
    }

    static bool Try(Action io)
    {
        try
        {
            io();
            return true;
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            return false;
        }
    }

    static void Later(Action answer)
    {
        UnityEngine.Engine.FrameDone -= Flush;
        UnityEngine.Engine.FrameDone += Flush;
        pending.Add(answer);
    }

    static void Flush()
    {
        Action[] now = pending.ToArray();
        pending.Clear();
        foreach (Action answer in now)
        {
            answer();
        }
    }
}
