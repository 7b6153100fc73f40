/*
 * Turns the cursor position into an event raised once per WPF render frame. The custom accessors
 * hook CompositionTarget.Rendering only when the first handler is added and unhook it when the
 * last one is removed, so nothing polls without listeners.
 */
using TalvaVel.Vision.Native.Libraries;
using System;
using System.Windows.Media;

namespace TalvaVel.Vision.Utilities
{
    internal class Mouse
    {
        #region Public static events

        public static event EventHandler<MousePollEventArgs>? Poll
        {
            add
            {
                bool wasEmpty = _poll is null;

                _poll += value;

                if (wasEmpty && _poll is not null)
                {
                    CompositionTarget.Rendering += OnRenderFrame;
                }
            }
            remove
            {
                bool hadHandlers = _poll is not null;

                _poll -= value;

                if (hadHandlers && _poll is null)
                {
                    CompositionTarget.Rendering -= OnRenderFrame;
                }
            }
        }

        #endregion

        #region Private static methods

        private static void OnRenderFrame(object? sender, EventArgs e)
        {
            // A failed GetCursorPos makes that frame raise nothing; otherwise the screen
            // coordinates go out with a null sender.
            if (!User32.GetCursorPos(out var point))
            {
                return;
            }

            _poll?.Invoke(null, new MousePollEventArgs(point.X, point.Y));
        }

        #endregion

        #region Private static fields

        private static EventHandler<MousePollEventArgs>? _poll;

        #endregion
    }
}
