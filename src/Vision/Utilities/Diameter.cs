/*
 * The magnifier window's size; Medium is the default that Preferences stores.
 */
namespace TalvaVel.Vision.Utilities
{
    internal enum Diameter
    {
        Small,
        Medium,
        Large
    }
}
