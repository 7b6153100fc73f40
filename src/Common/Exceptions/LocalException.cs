/*
 * An exception that stays on this machine: Logger drops it instead of sending it, so expected
 * conditions such as a second running instance can end start-up without being reported.
 */
using System;

namespace TalvaVel.Common.Exceptions
{
    internal class LocalException : Exception
    {
        public LocalException(string message) : base(message)
        {
        }
    }
}
