/*
 * Runs a 300-second countdown that decides when an interstitial ad may be shown, and carries it
 * across app pauses. StartTimer arms the countdown. OnApplicationPause moves the time already
 * spent out of timeRemaining, and the next focus gain takes off the time spent paused, then either
 * marks the ad ready or registers a new timer for what is left. isPaused pairs each pause with one
 * resume.
 */
using System;
using UnityEngine;

public class AdHelper : MonoSingleton<AdHelper>
{
    int TARGET_DURATION_SEC = 300;
    private bool isReady;
    private float timeRemaining;
    private Timer _timer;
    private DateTime _startTime;
    private DateTime _pauseTime;
    private bool isPaused;

    private void Awake()
    {
        InstanceCheck();
    }

    public bool IsInterstitialAdReadyShow()
    {
        return isReady;
    }

    public void StartTimer()
    {
        // Cancels any running countdown first, so a call to StartTimer begins again from the full
        // duration.
        Timer.Cancel(_timer);
        isReady = false;
        timeRemaining = TARGET_DURATION_SEC;
        _startTime = DateTime.Now;
        _timer = Timer.Register(timeRemaining, () =>
        {
            isReady = true;
            _timer = null;
        });
    }

    private void PauseTimer()
    {
        if (_timer == null)
        {
            return;
        }
        Timer.Cancel(_timer);
        _pauseTime = DateTime.Now;
        // Example: pausing 120 s after the start leaves timeRemaining at 180. _timer keeps its
        // reference after Cancel, which is what lets RefreshTimer pass its null check.
        TimeSpan span = _pauseTime - _startTime;
        float seconds = (float)span.TotalSeconds;
        timeRemaining -= seconds;
    }

    private void RefreshTimer()
    {
        if (_timer == null)
        {
            return;
        }
        TimeSpan span = DateTime.Now - _pauseTime;
        float seconds = (float)span.TotalSeconds;
        timeRemaining -= seconds;

        // Time spent away counts as well. With 180 s left, a 200 s pause drops timeRemaining to
        // -20, and the ad becomes ready at once without a new timer.
        if (timeRemaining <= 0)
        {
            isReady = true;
            return;
        }
        _startTime = DateTime.Now;
        _timer = Timer.Register(timeRemaining, () =>
        {
            isReady = true;
            _timer = null;
        });
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused && !isPaused)
        {
            PauseTimer();
            isPaused = true;
        }
    }

    private void OnApplicationFocus(bool isGameFocus)
    {
        if (isGameFocus && isPaused)
        {
            RefreshTimer();
            isPaused = false;
        }
    }
}
