/*
 * Carries the newly chosen Diameter from the diameter control to its change handler.
 */
using System;

namespace TalvaVel.Vision.Utilities
{
    internal class DiameterChangedEventArgs : EventArgs
    {
        public DiameterChangedEventArgs(Diameter value)
        {
            this.Value = value;
        }

        public Diameter Value { get; }
    }
}
