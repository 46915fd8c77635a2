// Replaces the Timer plug-in (AdHelper): a one-shot countdown driven by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    static readonly List<Timer> live = new List<Timer>();

    readonly Action onComplete;
    float remaining;
    public bool isDone { get; private set; }
    public bool isCancelled { get; private set; }

    Timer(float duration, Action onComplete)
    {
        remaining = duration;
        this.onComplete = onComplete;
    }

    /// <summary>
    /// Counts down scaled frame time only; the plug-in's looping, update callback and real-time
    /// options are absent.
    /// </summary>
    public static Timer Register(float duration, Action onComplete)
    {
        UnityEngine.Engine.FrameDone -= Tick;
        UnityEngine.Engine.FrameDone += Tick;
        var timer = new Timer(duration, onComplete);
        live.Add(timer);
        return timer;
    }

    public static void Cancel(Timer timer)
    {
        if (timer != null && !timer.isDone)
        {
            timer.isCancelled = true;
            live.Remove(timer);
        }
    }

    static void Tick()
    {
        foreach (Timer timer in live.ToArray())
        {
            if (timer.isCancelled)
            {
                continue;
            }
            timer.remaining -= Time.deltaTime;
            if (timer.remaining <= 0)
            {
                timer.isDone = true;
                live.Remove(timer);
                timer.onComplete?.Invoke();
            }
        }
    }
}
