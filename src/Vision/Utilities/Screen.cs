/*
 * Caches the bounds of the virtual screen, the box around all monitors, from GetSystemMetrics, and
 * refreshes them whenever the display settings change. Left and Top can be negative. For example,
 * with a 1920-wide monitor to the left of a 1920-wide primary, Left is −1920, Width is 3840 and
 * Right is 1920.
 */
using TalvaVel.Vision.Native.Libraries;
using Microsoft.Win32;
using System;
using System.Windows;

namespace TalvaVel.Vision.Utilities
{
    internal static class Screen
    {
        static Screen()
        {
            Screen.Refresh();

            SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
        }

        public static int Left => _current.X;

        public static int Top => _current.Y;

        public static int Right => _current.X + _current.Width;

        public static int Bottom => _current.Y + _current.Height;

        public static int Width => _current.Width;

        public static int Height => _current.Height;

        #region Private static methods

        private static void OnDisplaySettingsChanged(object? sender, EventArgs e)
        {
            // With an application running, the refresh is queued to the UI dispatcher, so the
            // cache is replaced on that thread; without one it runs on the raising thread.
            if (Application.Current is null)
            {
                Screen.Refresh();
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(Screen.Refresh), Array.Empty<object>());
        }

        private static void Refresh()
        {
            _current = new Rectangle
            {
                X = User32.GetSystemMetrics(Native.WinUser.Constants.SystemMetrics.SM_XVIRTUALSCREEN),
                Y = User32.GetSystemMetrics(Native.WinUser.Constants.SystemMetrics.SM_YVIRTUALSCREEN),
                Width = User32.GetSystemMetrics(Native.WinUser.Constants.SystemMetrics.SM_CXVIRTUALSCREEN),
                Height = User32.GetSystemMetrics(Native.WinUser.Constants.SystemMetrics.SM_CYVIRTUALSCREEN),
            };
        }

        #endregion

        #region Private static fields

        private static Rectangle _current;

        #endregion
    }
}
