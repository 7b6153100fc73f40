/*
 * Carries the cursor position read by GetCursorPos on one render frame, as immutable X and Y
 * values.
 */
using System;

namespace TalvaVel.Vision.Utilities
{
    internal class MousePollEventArgs : EventArgs
    {
        #region C'tors

        public MousePollEventArgs(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        #endregion

        #region Properties

        public int X { get; }

        public int Y { get; }

        #endregion
    }
}
