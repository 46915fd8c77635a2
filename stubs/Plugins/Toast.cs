// Replaces the Android toast plug-in: a plain device stand-in that prints the toast.
using System;

namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string text, bool isLong) => Console.WriteLine("[Toast] " + text);
    }
}
