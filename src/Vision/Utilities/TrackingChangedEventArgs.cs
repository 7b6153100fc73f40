/*
 * Carries the new on or off state of mouse tracking to its change handler.
 */
using System;

namespace TalvaVel.Vision.Utilities
{
    internal class TrackingChangedEventArgs : EventArgs
    {
        public TrackingChangedEventArgs(bool value)
        {
            this.Value = value;
        }

        public bool Value { get; }
    }
}
