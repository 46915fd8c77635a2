// Replaces the vibration plug-in (PlayController): a plain device stand-in that prints the vibration.
using System;

public static class Vibration
{
    public static void Vibrate(long milliseconds) => Console.WriteLine("[Vibrate] " + milliseconds + " ms");
}
