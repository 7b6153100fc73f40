/*
 * Carries the newly chosen zoom factor to the zoom change handler.
 */
using System;

namespace TalvaVel.Vision.Utilities
{
    internal class ZoomChangedEventArgs : EventArgs
    {
        public ZoomChangedEventArgs(float value)
        {
            this.Value = value;
        }

        public float Value { get; }
    }
}
