/*
 * Carries the newly selected lens value to the handler of a lens change.
 */
using System;

namespace TalvaVel.Vision.Utilities
{
    internal class LensesChangedEventArgs : EventArgs
    {
        public LensesChangedEventArgs(Lenses value)
        {
            this.Value = value;
        }

        public Lenses Value { get; }
    }
}
